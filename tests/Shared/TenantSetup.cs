namespace Tests.Shared
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Serialization;

    using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Policy_Templates.Patch_Management;
    using LANDETRO.SEP.Core.ConfigurationService.Base.PostInstall;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Store;

    using Administrator = LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Administrator;
    using ProvisionedTenant = LANDETRO.SEP.Provisioning.Base.Tenant;
    using ProvisioningData = LANDETRO.SEP.Provisioning.Base.Provisioning;

    /// <summary>
    /// What the configuration and provisioning services read of one tenant, written as the post-install writes it.
    /// </summary>
    public static class TenantSetup
    {
        /// <summary>
        /// The patch-management policy template the configuration service reads from its settings folder at start (no vendors).
        /// </summary>
        public static void WriteVendorsTemplate(string folder)
        {
            using (var file = File.Create(Path.Combine(folder, "VendorsTemplate.xml")))
            {
                new XmlSerializer(typeof(VendorsTemplate)).Serialize(file, new VendorsTemplate { Version = 1, Vendors = new List<Vendor>() });
            }
        }

        /// <summary>
        /// The provisioning service's Tenants.xml in the working folder, with the one tenant.
        /// </summary>
        public static void WriteTenants(string tenant, string description, string ldapUrl)
        {
            var tenants = new ProvisioningData();
            tenants.Tenants.Add(new ProvisionedTenant(tenant, description, ldapUrl));
            using (var file = new StreamWriter("Tenants.xml"))
            {
                new XmlSerializer(typeof(ProvisioningData)).Serialize(file, tenants);
            }
        }

        /// <summary>
        /// The tenant's post-install settings, on the databases given.
        /// </summary>
        public static PostInstallSettings PostInstall(string tenant, string adminGroupName, List<DatabaseConfig> databases)
        {
            return new PostInstallSettings
            {
                CompanyName = tenant,
                AdminGroupName = adminGroupName,
                AdminGroupGuid = Guid.NewGuid().ToString(),
                IsEmbedded = false,
                NotificationAdmins = new List<Administrator>(),
                DatabaseConfigs = databases,
            };
        }
    }
}
