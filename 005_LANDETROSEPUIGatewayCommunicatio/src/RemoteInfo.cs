/*
 * Brackets a backend call in the trace log: construction writes the start line for the method name
 * and disposal writes the matching end line, so it belongs in a using block around the call.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Web;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Store.Base.Data;
using LANDETRO.SEP.UI.Gateway;
using LANDETRO.SEP.WCF.Base.Elements;
using LANDETRO.SEP.WCF.Client;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    public class RemoteInfo : IDisposable
    {
        #region Private members
        private string MethodName;
        #endregion

        #region Constructor
        public RemoteInfo(string methodName)
        {
            this.MethodName = methodName;

            SingletonManagement.LogStartCall(MethodName);
        }
        #endregion

        /// <summary>
        /// Explicit implementation, so Dispose is reached only through IDisposable, as a using
        /// statement does.
        /// </summary>
        void IDisposable.Dispose()
        {
            SingletonManagement.LogEndCall(MethodName);
        }
    }
}
