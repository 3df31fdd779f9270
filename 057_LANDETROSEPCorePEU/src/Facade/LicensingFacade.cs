/*
 * Adds license checks to BaseFacade for services tied to a subagent type, which each subclass
 * reports through GetSubagentType. CheckJobValidity runs three stages in order: service enabled
 * for the device and its group, a valid license for the tenant and device, then the base
 * managed-device check. The licensing server is called through WCF clients. After a valid tenant
 * license, the server refreshes the device license flags and the device is reread from the policy
 * cache. ClearDeviceLicenseStatus writes the flag for one device back under the cache's write
 * lock.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.Licensing.Base;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.WCF.Client;
using System;

namespace LANDETRO.SEP.Core.PEU.Facade
{
    public abstract class LicensingFacade : BaseFacade
    {
        string Category = "PEULicensingFacade";

        public LicensingFacade()
            : base()
        {
        }

        public LicensingFacade(IPolicyCache policyCache)
            : base(policyCache)
        {
        }

        /// <summary>
        /// Each stage runs only if the earlier one passed, so a job records only the first failure.
        /// For example, a service disabled for the group stops the check before any licensing call.
        /// A null job returns false without a failure.
        /// </summary>
        public override bool CheckJobValidity(SEPJob job)
        {
            bool result = false;

            string deviceName = string.Empty;
            string tenantName = string.Empty;

            if (job != null)
            {
                result = IsServiceEnabled(job);

                if (result)
                {
                    deviceName = job.JobArguments.DeviceName;
                    tenantName = job.JobArguments.TenantName;

                    result = IsLicensed(deviceName, tenantName);

                    if (!result)
                    {
                        Logger.Warn("CheckJobValidity: Failed for job type [{0}]", Category, job.JobType.ToString());

                        job.JobFailure = new SEPJobFailure(SEPJobFailureType.LicenseInvalidOnCS, SEPJobFailureSource.Invalid, "Service license is not valid");

                        job.UpdateFileJobStatus(SEPJobStatus.Error);
                    }
                }

                if (result)
                {
                    result = base.CheckJobValidity(job);
                }
            }

            return result;
        }

        /// <summary>
        /// Same tests as the asset-tracking check, but the service comes from GetSubagentType. It
        /// marks the job Error on every failure path, including exceptions.
        /// </summary>
        protected bool IsServiceEnabled(SEPJob job)
        {
            bool result = false;

            try
            {
                string deviceName = job.JobArguments.DeviceName;
                string tenantName = job.JobArguments.TenantName;

                Device device = PolicyCache.GetDevice(deviceName, tenantName);

                ServiceStatus serviceStatus = device.ServiceStatuses.Find(x => x.Service == ConvertCSServiceType(GetSubagentType()));

                if (serviceStatus == null)
                {
                    job.JobFailure = new SEPJobFailure(SEPJobFailureType.ServiceNotFound, SEPJobFailureSource.Invalid, "Service not found for device");
                }
                else if (!serviceStatus.Enabled)
                {
                    job.JobFailure = new SEPJobFailure(SEPJobFailureType.ServiceNotEnabled, SEPJobFailureSource.Invalid, "Service not enabled for device");
                }
                else
                {
                    LANDETRO.SEP.Core.ConfigurationService.Base.Policies.GroupPolicyRelation deviceGroupServiceRelation = PolicyCache.GetPolicyForGroup(device.ParentGuid, ConvertCSServiceType(GetSubagentType()), tenantName);
                    if (deviceGroupServiceRelation == null || !deviceGroupServiceRelation.Enabled)
                    {
                        job.JobFailure = new SEPJobFailure(SEPJobFailureType.ServiceNotEnabledForGroup, SEPJobFailureSource.Invalid, "Service not enabled for group");
                    }
                    else
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("CheckJobValidity: Failed with [{0}]", Category, ex.ToString());

                job.JobFailure = new SEPJobFailure(SEPJobFailureType.UnHandledException, SEPJobFailureSource.Unknown, ex.ToString());
            }

            if (!result)
            {
                job.UpdateFileJobStatus(SEPJobStatus.Error);
            }

            return result;
        }

        /// <summary>
        /// Starts as true, so the result depends on the server call. An exception there makes it
        /// false and skips the device stage.
        /// </summary>
        protected bool IsLicensed(string deviceName, string tenantName)
        {
            Logger.Info("IsLicensed: GetServiceType() [{0}], Device [{1}], Tenant [{2}] >>", Category, GetSubagentType().ToString(), deviceName, tenantName);

            bool result = true;

            try
            {
                using (SEPClient<ILicensingInfo, SEPFormsInspector> proxy = new SEPClient<ILicensingInfo, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.admin))
                {
                    result = proxy.Client.IsValidLicense(ConvertLicensingServiceType(GetSubagentType()), tenantName);
                    Logger.Info("IsLicensed: Has Valid Service License [{0}]", Category, result);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("IsLicensed: Failed with [{0}]", Category, ex.ToString());
                result = false;
            }

            if (result)
            {
                // Not inside the try, so a failure refreshing the group license status, or a
                // missing device below, goes to the caller. The refresh is awaited synchronously
                // so the reread device reflects it.
                using (SEPClient<ILicensingInfo, SEPFormsInspector> proxy = new SEPClient<ILicensingInfo, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.admin))
                {
                    Logger.Info("UpdateDeviceLicenseStatus, ...", Category);
                    proxy.Client.UpdateDeviceLicenseStatusForGroupAsync(null, tenantName).GetAwaiter().GetResult(); ;
                    Logger.Info("UpdateDeviceLicenseStatus, completed", Category);
                }

                LANDETRO.SEP.Core.ConfigurationService.Base.Device device = PolicyCache.GetDevices(tenantName).FindDeviceByName(deviceName);
                // A device that is unclassified or has no service statuses is treated as
                // unlicensed even when the tenant license is valid.
                if (device.ParentGuid != LANDETRO.SEP.Core.ConfigurationService.Base.Group.UNCLASSIFIED_GRP_GUID && device.ServiceStatuses != null && device.ServiceStatuses.Count > 0)
                {
                    // True only if the device has a status for the matching service with
                    // IsLicensed set. A status that is present but not licensed gives false.
                    switch (ConvertLicensingServiceType(GetSubagentType()))
                    {
                        case ServiceCode.Antivirus:
                            result = device.ServiceStatuses.Find(s => s.Service == Service.AntiVirus && s.IsLicensed) != null;
                            break;
                        case ServiceCode.eFirewall:
                            result = device.ServiceStatuses.Find(s => s.Service == Service.eFirewall && s.IsLicensed) != null;
                            break;
                        case ServiceCode.EndPointControl:
                            result = device.ServiceStatuses.Find(s => s.Service == Service.EndPointControl && s.IsLicensed) != null;
                            break;
                        default:
                            Logger.Info("IsLicensed: unknown service type!", Category);
                            result = false;
                            break;
                    }
                    Logger.Info("IsLicensed: Has Valid Device License [{0}]", Category, result);
                }
                else
                {
                    result = false;
                }
            }

            Logger.Info("IsLicensed: <<", Category);

            return result;
        }

        /// <summary>
        /// Holds the write lock across reading, changing and writing the devices, so concurrent
        /// writers do not overwrite each other. If the device or its status is missing, the
        /// exception is logged and nothing is saved.
        /// </summary>
        protected void ClearDeviceLicenseStatus(string deviceName, string tenantName)
        {
            using (PolicyCache.WriteLock("ClearDeviceLicenseStatus"))
            {
                try
                {
                    LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects.CSDevices devices = PolicyCache.GetDevices(tenantName);
                    devices.FindDeviceByName(deviceName).ServiceStatuses.Find(a => a.Service == ConvertCSServiceType(GetSubagentType())).IsLicensed = false;
                    PolicyCache.SetDevices(devices, tenantName);
                }
                catch (Exception ex)
                {
                    Logger.Error("ClearDeviceLicenseStatus: Failed with [{0}]", Category, ex.ToString());
                }
            }
        }

        /// <summary>
        /// Each subclass returns its own type, which picks the service and license codes used by
        /// every check in this class.
        /// </summary>
        public abstract SEPPEUSubAgentType GetSubagentType();

        /// <summary>
        /// Maps the subagent type to the licensing server's service code. Types other than the
        /// three listed fall back to eFirewall.
        /// </summary>
        private ServiceCode ConvertLicensingServiceType(SEPPEUSubAgentType subAgentType)
        {
            ServiceCode licensingServiceType = ServiceCode.eFirewall;
            switch (subAgentType)
            {
                case SEPPEUSubAgentType.AntiVirus:
                    licensingServiceType = ServiceCode.Antivirus;
                    break;
                case SEPPEUSubAgentType.Firewall:
                    licensingServiceType = ServiceCode.eFirewall;
                    break;
                case SEPPEUSubAgentType.EndPointControl:
                    licensingServiceType = ServiceCode.EndPointControl;
                    break;
            }

            return licensingServiceType;
        }

        /// <summary>
        /// Same mapping for the configuration service's Service enum, also falling back to
        /// eFirewall for unlisted types.
        /// </summary>
        private LANDETRO.SEP.Core.ConfigurationService.Base.Service ConvertCSServiceType(SEPPEUSubAgentType subAgentType)
        {
            LANDETRO.SEP.Core.ConfigurationService.Base.Service csService = Service.eFirewall;
            switch (subAgentType)
            {
                case SEPPEUSubAgentType.AntiVirus:
                    csService = Service.AntiVirus;
                    break;
                case SEPPEUSubAgentType.Firewall:
                    csService = Service.eFirewall;
                    break;
                case SEPPEUSubAgentType.EndPointControl:
                    csService = Service.EndPointControl;
                    break;
            }

            return csService;
        }

    }
}
