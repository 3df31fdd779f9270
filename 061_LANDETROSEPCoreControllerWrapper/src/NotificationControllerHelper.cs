using AgentFramework;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ControllerManager.Base;
using System;


namespace LANDETRO.SEP.Core.ControllerWrapper
{
    public static class NotificationControllerHelper
    {
        /// <summary>
        /// Converts this type of ControllerInfo to the Another type, that will be used in ControllerManager
        /// </summary>
        public static ControllerManager.Base.ControllerInfo ToControllerInfo(this NotificationController.ConcentratorInfo info)
        {
            // First convert this class into the target class
            return new ControllerManager.Base.ControllerInfo
            {
                Hostname  = info.HostName,
                IpAddress = info.Address.ToString(),
                Guid      = info.CtrlId
            };
        }
    }
}
