/*
 * Finds the controller GUID that serves a named device in a tenant, using one
 * configuration-service client per tenant kept in a static cache. GetController gets the tenant's
 * devices and settings, finds the device by name and parses its controller GUID. On any failure it
 * logs the error and passes a WrapperControllerException to ExceptionHelper.ThrowAsFault, with a
 * code showing how far the lookup got. GetControllerAndCheckActive extends ControllerManager,
 * calls GetController, and only warns if that GUID is not among the tenant's active controllers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;

namespace LANDETRO.SEP.Core.ControllerManager
{
    /// <summary>
    /// This class is used to lookup a controller for a tenant and device.
    /// </summary>
    public static class ControllerLookup
    {
        private const string CAT = "ControllerManager";
        private static object clientsLock = new object();

        /// <summary>
        /// Created on first use and read only inside clientsLock through GetTenant; entries are
        /// never removed, so each tenant keeps one client.
        /// </summary>
        private static Dictionary<string, CsClient> tenants = null;
        private static Dictionary<string, CsClient> GetTenants()
        {
            if (tenants == null)
            { tenants = new Dictionary<string, CsClient>(); }
            return tenants;
        }
        private static CsClient GetTenant(string tenant)
        {
            lock (clientsLock)
            {
                // The first request for a tenant creates its client, and later requests reuse it.
                if (!GetTenants().ContainsKey(tenant))
                { GetTenants()[tenant] = new CsClient(tenant, true); }
                return GetTenants()[tenant];
            }
        }

        /// <summary>
        /// Get the controller for a device and it checks to see if the controller is active.
        /// </summary>
        /// <param name="method">Optional method, this will be logged before the operation</param>
        public static Guid GetControllerAndCheckActive(this ControllerManager coreController, string tenant, string device, string method = "")
        {
            // The default empty method skips this log line.
            if (method.Length > 0)
            { Logger.Info("Calling '{0}' ...", CAT, method); }

            // get the controller
            Guid controllerId = GetController(tenant, device);
            // see if the controller is active
            List<string> liActiveControllers = coreController.GetActiveControllers(tenant);
            // A null list counts as no active controllers, and entries are compared as parsed
            // GUIDs; a mismatch only logs, and the GUID is still returned.
            if (liActiveControllers == null || !liActiveControllers.Any(item => Guid.Parse(item) == controllerId))
            { Logger.Warn("Controller [{0}] appears not to be active", CAT, controllerId.ToString()); }
            return controllerId;
        }

        public static Guid GetController(string tenant, string device)
        {
            // default the error in case an exception is thrown
            ControllerError ControllerError = ControllerError.TenantNotFound;
            Device computer = null;
            CSSettings settings = null;
            try
            {
                CsClient tenantLookup = GetTenant(tenant);
                ControllerError = ControllerError.NoDevicesInTenant; // recycle this error number
                CSDevices devices = tenantLookup.GetDevices(tenant);
                ControllerError = ControllerError.DeviceNotFound;
                computer = devices.FindDeviceByName(device);
                settings = tenantLookup.GetSettings(tenant);
            }
            catch (Exception ex)
            {
                Logger.Error("GetController - exception of type [{0}], info: {1}", CAT, ex.GetType().ToString(), ex.Message);
                ExceptionHelper.ThrowAsFault(new WrapperControllerException(ControllerError, inner: null, message: ex.Message));
            }

            // A device name that is not found ends up here with DeviceNotFound.
            if (computer != null && settings != null)
            {
                Guid ret = Guid.Parse(computer.ControllerGuid);
                Logger.Info("\tController [{0}] to use for tenant [{1}]", CAT, computer.ControllerGuid, tenant);
                return ret;
            }
            else
            {
                ExceptionHelper.ThrowAsFault(new WrapperControllerException(ControllerError, inner: null, message: "FindDeviceByName() returned null."));
                // Guid.Empty comes back only if ThrowAsFault returns without throwing.
                return Guid.Empty;
            }
        }
    }
}
