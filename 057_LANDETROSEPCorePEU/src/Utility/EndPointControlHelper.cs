/*
 * Forwards a policy change for a tenant's device to the controller manager service through a
 * client created and disposed per call, logging and rethrowing any failure.
 */
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.WCF.Client;
using System;
using System.Threading.Tasks;
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;

namespace LANDETRO.SEP.Core.PEU.Utility
{
    class EndPointControlHelper
    {
        static string Category = "PEUEndPointControlHelper";
        static ControllerCallback controllerCallback = new ControllerCallback(null, null, null);

        #region Public Methods
        /// <summary>
        /// The continuation rethrows a fault as its own exception, so the await surfaces it to the
        /// catch, and a successful call yields nothing to return. The client stays open until the
        /// call completes.
        /// </summary>
        public async static Task EndPointControlNotifyPolicyChange(string tenantName, string deviceName, string policyGuid)
        {

            try
            {
                using (var controller = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback, Authentication.None, ClientLifeTime.PerRequest))
                {
                    await controller.Client.EndPointSecurityNotifyPolicyChange(tenantName, deviceName, policyGuid).ContinueWith(task =>
                    {
                        if (task.IsFaulted)
                        {
                            task.GetAwaiter().GetResult();
                        }
                    });
                };
            }
            catch (Exception ex)
            {
                Logger.Error("EndPointControlNotifyPolicyChange: Failed with [{0}]", Category, ex.ToString());
                throw;
            }
        }
        #endregion
    }
}
