/*
 * Shared base for the job facades: it supplies a lazily created policy cache, the default job
 * check and credential and license lookups. The default check accepts a job only when its device
 * belongs to a real group, meaning not the unclassified group. Subclasses override
 * CheckJobValidity and can chain to this version. Every lookup goes through PolicyCache, which
 * Dispose also disposes, so the facade owns the cache even when one is injected.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.Licensing.Base;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.WCF.Client;
using System;

namespace LANDETRO.SEP.Core.PEU.Facade
{
    public abstract class BaseFacade : IDisposable
    {
        string Category = "PEUBaseFacade";

        /// <summary>
        /// By default the cache is built from CSPolicyCache.CreateInstance on first access. Lazy
        /// makes that creation thread-safe, so concurrent first reads share one instance.
        /// </summary>
        Lazy<IPolicyCache> policyCache = new Lazy<IPolicyCache>(CreatePolicyCache);

        public BaseFacade()
        {
        }

        public BaseFacade(IPolicyCache policyCache)
        {
            // Wraps the injected cache so PolicyCache reads it the same way as the default path.
            // The flag true keeps the wrapper thread-safe.
            this.policyCache = new Lazy<IPolicyCache>(() => policyCache, true);
        }

        /// <summary>
        /// A job counts as valid only when IsDeviceManaged is true. On failure the job gets a
        /// DeviceInvalidOnCS failure and the Error status.
        /// </summary>
        public virtual bool CheckJobValidity(SEPJob job)
        {
            bool result = false;

            string deviceName = string.Empty;
            string tenantName = string.Empty;

            if (job != null)
            {
                deviceName = job.JobArguments.DeviceName;
                tenantName = job.JobArguments.TenantName;

                result = IsDeviceManaged(deviceName, tenantName);
            }

            if (!result)
            {
                Logger.Warn("CheckJobValidity: Failed for job type [{0}]", Category, job.JobType.ToString());

                job.JobFailure = new SEPJobFailure(SEPJobFailureType.DeviceInvalidOnCS, SEPJobFailureSource.Invalid, "BaseFacade CheckJobValidity error");

                job.UpdateFileJobStatus(SEPJobStatus.Error);
            }
            return result;
        }

        public IPolicyCache PolicyCache
        {
            get
            {
                return policyCache.Value;
            }
        }

        private static CSPolicyCache CreatePolicyCache()
        {
            return CSPolicyCache.CreateInstance();
        }

        /// <summary>
        /// Returns true only when the device's parent GUID is set and is not the unclassified
        /// group. Lookup exceptions are logged and give false, so an unknown device counts as
        /// unmanaged.
        /// </summary>
        protected bool IsDeviceManaged(string deviceName, string tenantName)
        {
            bool retVal = false;

            try
            {
                Device device = PolicyCache.GetDevice(deviceName, tenantName);

                if (!string.IsNullOrEmpty(device.ParentGuid) && device.ParentGuid != Group.UNCLASSIFIED_GRP_GUID)
                {
                    retVal = true;
                }
                else
                {
                    Logger.Warn("IsDeviceManaged: Found job for un-managed device [{0}], tenant [{1}]", Category, deviceName, tenantName);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("IsDeviceManaged: Failed with [{0}]", Category, ex.ToString());
            }
            return retVal;
        }

        /// <summary>
        /// The credentials are tried in this order: the device's own user name and password if both
        /// are set, then the device controller's settings. If the controller uses default
        /// credentials or is not found, the tenant's network control credentials are used. If no
        /// settings exist or an exception occurs, two empty strings are returned.
        /// </summary>
        protected Tuple<string, string> GetAdminUsernameAndPassword(SEPJob job)
        {
            string username = string.Empty, password = string.Empty, deviceName = string.Empty, tenantName = string.Empty;

            try
            {
                deviceName = job.JobArguments.DeviceName;
                tenantName = job.JobArguments.TenantName;
                Logger.Info("GetAdminUsernameAndPassword: Retrieving credentials for Device [{0}] and Tenant [{1}] >>", Category, deviceName, tenantName);

                Device device = PolicyCache.GetDevice(deviceName, tenantName);
                if (device != null)
                {
                    Logger.Info("GetAdminUsernameAndPassword: Attempting device credentials", Category);

                    // Both values must be non-empty. A device with only a user name falls through
                    // to the controller lookup.
                    if (!string.IsNullOrEmpty(device.UserName) && !string.IsNullOrEmpty(device.Password))
                    {
                        Logger.Info("GetAdminUsernameAndPassword: Using device credentials <<", Category);

                        username = device.UserName;
                        password = device.Password;
                        return new Tuple<string, string>(username, password);
                    }
                    else
                    {
                        Logger.Info("GetAdminUsernameAndPassword: Device credentials found not set attempting controller settings", Category);
                    }
                }

                // Settings are read per tenant and the controller is found by the GUID the cache
                // gives for this device.
                LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Settings settings = PolicyCache.GetSettings(tenantName);
                string controllerGuid = PolicyCache.GetControllerGuidForDevice(deviceName, tenantName);

                Logger.Info("GetAdminUsernameAndPassword: Retrieved controller with GUID [{0}]", Category, controllerGuid);

                if (settings != null)
                {
                    var controller = settings.FindController(controllerGuid);
                    if (controller != null)
                    {
                        Logger.Info("GetAdminUsernameAndPassword: Controller found", Category);

                        if (controller.UseDefaultCredentials)
                        {
                            Logger.Info("GetAdminUsernameAndPassword: Using default credentials <<", Category);

                            // admin defaults
                            username = settings.NetworkControlUserName;
                            password = settings.NetworkControlPassword;
                        }
                        else
                        {
                            Logger.Info("GetAdminUsernameAndPassword: Using controller credentials <<", Category);

                            // controller specific admin
                            username = controller.ControllerUserName;
                            password = controller.ControllerPassword;
                        }
                    }
                    else
                    {
                        Logger.Info("GetAdminUsernameAndPassword: Controller Not found using default credentials <<", Category);

                        // admin defaults
                        username = settings.NetworkControlUserName;
                        password = settings.NetworkControlPassword;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("GetAdminUsernameAndPassword: Failed with [{0}]", Category, ex.ToString());
            }

            return new Tuple<string, string>(username, password);
        }

        /// <summary>
        /// Returns true only when the licensing service reports that the tenant's trial has not
        /// expired. Any exception, including a failed connection, gives false. Each call opens and
        /// disposes its own client.
        /// </summary>
        protected bool CheckForValidLicense(string tenantName)
        {
            bool result = false;
            try
            {
                using (SEPClient<ILicensingInfo, SEPFormsInspector> proxy = new SEPClient<ILicensingInfo, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.admin))
                {
                    result = !proxy.Client.IsTrialExpired(tenantName);
                }
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Reading PolicyCache here creates the cache if it was never used, then disposes it. An
        /// injected cache is disposed as well.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.PolicyCache != null)
                {
                    this.PolicyCache.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }
}
