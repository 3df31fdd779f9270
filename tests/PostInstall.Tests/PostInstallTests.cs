namespace PostInstall.Tests
{
    using System.ServiceModel;
    using LANDETRO.SEP.Core.PEU.Base.Proxy;
    using LANDETRO.SEP.Core.PostInstall;
    using LANDETRO.SEP.Core.PostInstall.Base;
    using Xunit;

    /// <summary>
    /// The post-install checks that run without SQL Server: the connection-string rules that decide
    /// before any connection is opened, and the failure paths of the internet and domain checks.
    /// </summary>
    public class PostInstallTests
    {
        private static DbConString Con(DbType db, string connectionString)
        {
            return new DbConString { Db = db, ConnectionString = connectionString };
        }

        /// <summary>
        /// Same server and same database as another entry (case ignored) is reported as in use by
        /// that entry's database; with no catalog the attached file is the database.
        /// </summary>
        [Fact]
        public void DuplicateDatabaseIsReportedWithTheDatabaseUsingIt()
        {
            var others = new[]
            {
                Con(DbType.Notifications, "Data Source=srv1;Initial Catalog=Other;Integrated Security=True"),
                Con(DbType.Antivirus, "Data Source=SRV1;Initial Catalog=SEPDB;Integrated Security=True"),
                Con(DbType.Reporting, "Data Source=srv1;Initial Catalog=sepdb;Integrated Security=True"),
            };
            ConnectionStringResult result = new PostInstall().ValidateDbConnectionString(
                Con(DbType.ConfigurationServices, "Data Source=srv1;Initial Catalog=SepDb;User ID=sa;Password=x"), others);

            Assert.Equal(ConnectionStringResultType.DatabaseInUse, result.ResultType);
            Assert.Equal(DbType.Antivirus, result.DuplicateAsDb);
            Assert.Equal(string.Empty, result.NewConnectionString);

            result = new PostInstall().ValidateDbConnectionString(
                Con(DbType.Reporting, @"Data Source=(LocalDb)\Inst;AttachDbFilename=C:\Data\Rep.mdf"),
                new[] { Con(DbType.PatchReporting, @"Data Source=(localdb)\inst;AttachDbFilename=c:\data\rep.MDF") });
            Assert.Equal(ConnectionStringResultType.DatabaseInUse, result.ResultType);
            Assert.Equal(DbType.PatchReporting, result.DuplicateAsDb);
        }

        /// <summary>
        /// A malformed connection string, the checked one or another one, gives InvalidFormat, and
        /// a missing one gives Unknown.
        /// </summary>
        [Fact]
        public void MalformedConnectionStringIsInvalidFormat()
        {
            Assert.Equal(ConnectionStringResultType.InvalidFormat, new PostInstall().ValidateDbConnectionString(
                Con(DbType.Reporting, "Data Source=srv1;Bogus Key=1"), null).ResultType);
            Assert.Equal(ConnectionStringResultType.InvalidFormat, new PostInstall().ValidateDbConnectionString(
                Con(DbType.Reporting, "Data Source=srv1;Initial Catalog=Rep"),
                new[] { Con(DbType.Antivirus, "not a connection string") }).ResultType);
            Assert.Equal(ConnectionStringResultType.Unknown, new PostInstall().ValidateDbConnectionString(
                Con(DbType.Reporting, null), new DbConString[0]).ResultType);
        }

        /// <summary>
        /// When the proxy service can't be reached, the internet check faults with its own error.
        /// </summary>
        [Fact]
        public void UnreachableProxyServiceFaultsWithCheckInternetConnectionFail()
        {
            var fault = Assert.Throws<FaultException<SEPPostInstallException>>(
                () => new PostInstall().CheckInternetConnection(new SEPProxySettings(null, null, "127.0.0.1", 3128)));
            Assert.Equal((int)PostInstallError.CheckInternetConnectionFail, fault.Detail.GetMessageEventLogID());
        }

        /// <summary>
        /// When the directory service can't be reached, the domain name is empty.
        /// </summary>
        [Fact]
        public void UnreachableDirectoryGivesEmptyDomainName()
        {
            Assert.Equal(string.Empty, new PostInstall().GetDomainBiosName());
        }
    }
}
