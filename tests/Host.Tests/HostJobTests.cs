namespace Host.Tests
{
    using System;
    using System.Linq;
    using System.ServiceModel;

    using LANDETRO.Common.WCF.Base;
    using LANDETRO.SEP.Core.NotificationServices.Base;
    using LANDETRO.SEP.Provisioning.Base;
    using LANDETRO.SEP.Store.API;
    using LANDETRO.SEP.Store.Base;
    using LANDETRO.SEP.WCF.Base.Elements;
    using LANDETRO.SEP.WCF.Client;
    using MySql.Data.MySqlClient;
    using Xunit;

    /// <summary>
    /// The jobs of the services that the host publishes, called from this process through SEPClient
    /// as the web console's gateway calls them. The tenant is the host's own (Settings/Tenants.xml).
    /// </summary>
    [Collection("Host")]
    public class HostJobTests
    {
        private const string Tenant = "sep";

        public HostJobTests(HostProcess host)
        {
        }

        /// <summary>
        /// A notification stored for the tenant lands in MariaDB and is listed for its owner.
        /// </summary>
        [Fact]
        public void NotificationIsStoredInMariaDbAndListed()
        {
            string guid = Guid.NewGuid().ToString();
            string owner = Guid.NewGuid().ToString();
            var notification = new Notification { Guid = guid, Source = NotificationSource.AntiVirus, Category = NotificationCategory.Critical, Date = DateTime.UtcNow, DeviceName = "pc-1" };

            using (var client = new SEPClient<INotificationStore, SEPReauthFormsInspector>(Authentication.System))
            {
                client.Client.StoreNotification(notification, Tenant, new NotificationDetails { OwnerGuid = owner, Text = "Virus found" });

                using (var connection = new MySqlConnection(HostProcess.ConnectionString))
                using (var command = new MySqlCommand("SELECT COUNT(*) FROM Notifications WHERE Guid = @guid", connection))
                {
                    command.Parameters.AddWithValue("@guid", guid);
                    connection.Open();
                    Assert.Equal(1L, Convert.ToInt64(command.ExecuteScalar()));
                }

                var listed = client.Client.GetNotifications(1, 10, NotificationSortStrategy.NewestFirst, new NotificationFilter(), owner, Tenant);
                Assert.Equal(guid, listed.Single().Notification.Guid);
            }
        }

        /// <summary>
        /// A tenant added with its directory objects is listed, and is gone once deleted.
        /// </summary>
        [Fact]
        public void TenantIsAddedListedAndDeleted()
        {
            string name = HostProcess.ProvisionedTenant;
            using (var client = new SEPClient<IProvisioning, SEPFormsInspector>(Authentication.System))
            {
                client.Client.AddTenant(new Tenant(name, "Host tenant", HostProcess.LdapUrl), "su" + name, "Passw0rd!", false);

                Assert.Contains(name, client.Client.GetTenantNames());
                Assert.True(client.Client.DeleteTenant(name));
                Assert.DoesNotContain(name, client.Client.GetTenantNames());
            }
        }
    }
}
