/*
 * Builds the data model for the Patch Management dashboard tile from three sources: per-status
 * patch counts from remote patch reporting, device counts from the device list and group policies,
 * and the service's default-enabled setting. The single static method fills the model in three
 * independent stages, and each stage is skipped when its source returns null. Device counting
 * caches one policy lookup per parent group, so many devices in the same group cost a single
 * remote call.
 */
using LANDETRO.SEP.UI.Gateway.Communication;
using LANDETRO.SEP.UI.Models.Dashboard.PatchManagement;
using LANDETRO.SEP.UI.Models.Home.PatchManagement;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.UI.Models.Services;
using System.Collections.Generic;
using System.Web;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;

namespace LANDETRO.SEP.UI.Helpers
{
    /// <summary>
    /// Helper class for Patch Management tile
    /// </summary>
    public class PatchManagementTileHelper : HelperBase
    {
        /// <summary>
        /// Gets data for Patch Management tile
        /// </summary>
        /// <returns>PatchManagementTileModel</returns>
        public static PatchManagementTileModel GetPatchManagementTileData()
        {
            PatchManagementTileModel TileModel = new PatchManagementTileModel();

            //Get patch data
            List<PatchInfo> patchesList = RemotePatchReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetPatchesStatus();
            if (patchesList != null)
            {
                // Calculation
                TileModel.StatusDonut = new PatchStatusesDonutModel();
                foreach (PatchInfo patch in patchesList)
                {
                    // A status not matched by any case below is not counted, so the five totals
                    // can add up to less than the list length.
                    switch (patch.Status)
                    {
                        case PatchStatus.Approved:
                            TileModel.StatusDonut.TotalApproved++;
                            break;
                        case PatchStatus.Failed:
                            TileModel.StatusDonut.TotalFailed++;
                            break;
                        case PatchStatus.Ignored:
                            TileModel.StatusDonut.TotalIgnored++;
                            break;
                        case PatchStatus.Installed:
                            TileModel.StatusDonut.TotalInstalled++;
                            break;
                        case PatchStatus.Missing:
                            TileModel.StatusDonut.TotalMissing++;
                            break;
                    }
                }
            }

            // To reduce backend calls, We store result of calling GetGroupPolicyRelation per each group in the
            //"groupToServicePolicyMap" Map, with group-guid as the key. 
            Dictionary<string, bool> groupToServicePolicyMap = new Dictionary<string, bool>();

            //Get device data
            List<Device> devices = DevicesHelper.GetAllDevices();
            if (devices != null)
            {
                foreach (Device device in devices)
                {
                    // Devices in the unclassified group are counted neither as managed nor as
                    // patch-managed.
                    if (device.ParentGuid != GroupsHelper.UnClassifiedGroupID)
                    {
                        TileModel.TotalManagedDevices++;
                        // A managed device with null statuses still counts toward
                        // TotalManagedDevices, but it causes no policy lookup and is never counted
                        // as patch-managed.
                        if (device.ServiceStatuses != null)
                        {
                            // For example, ten devices under one group call
                            // FindGroupPolicyRelation once, and the other nine read the cached
                            // flag.
                            if (!groupToServicePolicyMap.ContainsKey(device.ParentGuid))
                            {
                                GroupPolicyRelation serviceGroupPolicyRelation = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).
                                    CSPolicies.FindGroupPolicyRelation(device.ParentGuid, Service.PatchManagement);

                                // A missing relation and a disabled relation both map to false.
                                groupToServicePolicyMap.Add(device.ParentGuid, serviceGroupPolicyRelation != null && serviceGroupPolicyRelation.Enabled ? true : false);
                            }

                            bool serviceEnabledForGroup = groupToServicePolicyMap[device.ParentGuid];

                            // A device counts only when its group's policy is enabled and it has
                            // an enabled PatchManagement status entry; when the group flag is
                            // false, no entry can match.
                            if (device.ServiceStatuses.Find(status => serviceEnabledForGroup && status.Enabled && status.Service == Service.PatchManagement) != null)
                            {
                                TileModel.TotalPatchManagementDevices++;
                            }
                        }                        
                    }
                }
            }

            //Get service data
            TileModel.Enabled = false;
            ServiceStatusModel serviceStatusModel = PatchMgmtHelper.GetServiceSettings();
            // Enabled stays false unless settings are returned and the service is enabled by
            // default.
            if (serviceStatusModel != null && serviceStatusModel.ServiceInfoModel.DefaultEnabled)
            {
                TileModel.Enabled = true;
            }

            return TileModel;
        }
    }
}
