/*
 * Returns registry messages from a provider built over a Win32 registry key helper, creating a
 * fresh provider chain on every call.
 */
using LANDETRO.SEP.Core.PEU.Base.Misc;
using LANDETRO.SEP.Core.PEU.Interfaces;
using LANDETRO.SEP.Core.PEU.Utility;

namespace LANDETRO.SEP.Core.PEU.Facade
{
    public class RegistryFacade : IRegistryFacade
    {
        public RegistryMessage GetMessages()
        {
            RegistryMessageProvider provider = new RegistryMessageProvider(new RegistryHelper(new Win32RegistryKey()));              
            return provider.GetRegistryMessages();
        }
    }
}
