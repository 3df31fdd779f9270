/*
 * Holds one reassignable delegate that yields a registry message, defaulting to a freshly
 * constructed RegistryMessage.
 */
using LANDETRO.SEP.Core.PEU.Base.Misc;
using System;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    public class MockRemoteRegistry
    {
        public Func<RegistryMessage> MockGetRegistryMessages;

        public MockRemoteRegistry()
        {
            MockGetRegistryMessages = () => new RegistryMessage();
        }
    }
}
