/*
 * Contract for a disposable, per-tenant store of policies, devices, groups and settings. It also
 * raises events when agents are installed, when policies change and when devices change. Each
 * lookup takes a tenant name alongside its key, and SetDevices takes a device set for a tenant.
 * WriteLock takes a context string and returns an IDisposable.
 */
using System;
using System.Collections.Generic;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Base.Settings;
using LANDETRO.SEP.Core.PEU.Base;

namespace LANDETRO.SEP.Core.PEU
{
    public interface IPolicyCache : IDisposable
    {
        event EventHandler<AgentsInstalledArgs> AgentsInstalled;

        event EventHandler<PolicyEventArgs> PoliciesChangedGrouped;

        event EventHandler<ConfigurationServiceEventArgs<Device>> DevicesChanged;

        /// <summary>
        /// Returns policies of type T under string keys, each key mapping to an array of them.
        /// </summary>
        Dictionary<string, T[]> GetAllPolicies<T>() where T : Policy;

        Policy GetPolicy(string guid, string tenantName);

        List<Device> GetDevicesForGroup(string groupGuid, string tenantName);

        string GetControllerGuidForDevice(string device, string tenantName);

        Group GetGroup(string name, string tenantName);

        Device GetDevice(string name, string tenantName);

        CSDevices GetDevices(string tenantName);

        void SetDevices(CSDevices devices, string tenantName);

        Settings GetSettings(string tenantName);

        /// <summary>
        /// Looks up the group-policy relation for one group and service within a tenant.
        /// </summary>
        GroupPolicyRelation GetPolicyForGroup(string groupGuid, Service service, string tenantName);

        bool ServiceEnabledForGroup(Service service, string groupGuid, string tenantName);

        IDisposable WriteLock(string context);
    }
}
