using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Base.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
using LANDETRO.SEP.Core.ConfigurationService.Client;

namespace LANDETRO.SEP.Store.Core
{
    /// <summary>
    /// Base contract for device services
    /// </summary>
    public abstract class DeviceServiceBase : ContractServiceBase
    {
        #region Properties

        /// <summary>
        /// constant for logging
        /// </summary>
        protected const string LogNoneReturned = "GetAvailableDevicesWithPermission: Nothing returned";

        /// <summary>
        /// constant for logging
        /// </summary>
        protected const string LogFailed = "GetAvailableDevicesWithPermission: Failed with [{0}]";

        /// <summary>
        /// constant for logging
        /// </summary>
        protected const string LogFoundGroups = "GetAvailableDevicesWithPermission: Found [{0}] groups";

        /// <summary>
        /// constant for logging
        /// </summary>
        protected const string LogProcessingGroup = "GetAvailableDevicesWithPermission: Processing group [{0}]";

        /// <summary>
        /// constant for logging
        /// </summary>
        protected const string LogFoundDevices = "GetAvailableDevicesWithPermission: Found [{0}] devices";

        /// <summary>
        /// constant for logging
        /// </summary>
        protected const string LogNoDevices = "GetAvailableDevicesWithPermission: No devices found in group";

        /// <summary>
        /// class to access the config service
        /// </summary>
        public abstract CsClient CsCache { get; }

        #endregion

        #region Methods

        /// <summary>
        /// gets the list of all groups for user and then gets the list of all devices for those groups
        /// </summary>
        /// <param name="formsIdentity">the request within the header secure context</param>
        /// <param name="tenantName">the tenant name</param>
        /// <returns>a list of device ids</returns>
        protected virtual IList<string> GetAvailableDevicesWithPermission(string tenantName, SEPFormsIdentity formsIdentity)
        {
            // This check runs outside the try, so a null identity throws to the caller instead of
            // being swallowed below.
            Guard.NotNull(formsIdentity, "formsIdentity");
            var deviceIds = new List<string>();
            try
            {
                var allAvailableGroupsForUser = formsIdentity.GetAvailableGroupsWithPermission(OperationsPermissionType.ViewGroups.ToString());
                // A null result means no groups. It is logged separately and then treated as an
                // empty sequence in the loop.
                if (allAvailableGroupsForUser == null)
                {
                    Logger.Info(LogNoneReturned, TraceCategory);
                }
                else
                {
                    Logger.Info(LogFoundGroups, TraceCategory, allAvailableGroupsForUser.Count());
                }
                foreach (var groupGuid in allAvailableGroupsForUser ?? Enumerable.Empty<string>())
                {
                    Logger.Info(LogProcessingGroup, TraceCategory, groupGuid);
                    // The device list is fetched through CsCache once per group. ToList never
                    // yields null, so only the count check matters.
                    var devicesInGroup = CsCache.GetDevices(tenantName).GetDevicesForGroup(groupGuid).ToList();
                    if (devicesInGroup != null && devicesInGroup.Count > 0)
                    {
                        Logger.Info(LogFoundDevices, TraceCategory, devicesInGroup.Count);
                        // There is no de-duplication, so a device in two permitted groups appears
                        // twice in the result.
                        deviceIds.AddRange(devicesInGroup.Select(a => a.FriendlyName));
                    }
                    else
                    {
                        Logger.Info(LogNoDevices, TraceCategory);
                    }
                }
            }
            catch (Exception e)
            {
                // Any error is logged at Info and rethrown to the caller, so a partial list is
                // never returned.
                Logger.Info(LogFailed, TraceCategory, e.ToString());
                throw;
            }
          
            // Never null; empty when the user has no groups.
            return deviceIds;
        }
        #endregion
    }
}
