/*
 * Runs post-install checks and setup as a WCF service. It tests internet access and fetches the
 * domain bios name through remote clients, checks SQL Server connection strings, and creates,
 * restarts or deletes a SQL Server LocalDB instance. The LocalDB methods drive the sqllocaldb tool
 * through cmd. When the tool is not reachable by name, they run it in the directory found by
 * CheckAndGetSqlLocalDBPath, then poll its info output until it reports Running.
 * localDbInstanceName names the instance for all three LocalDB methods, and
 * localDbWaitStateSeconds bounds the polling in SetupLocalDb and RestartLocalDb. Handled errors
 * are logged and turned into return values, except in CheckInternetConnection, which raises a
 * typed WCF fault.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.PEU.Base.Proxy;
using LANDETRO.SEP.Core.PostInstall.Base;
using LANDETRO.SEP.WCF.Client;
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Principal;
using System.ServiceModel;

namespace LANDETRO.SEP.Core.PostInstall
{
    public class PostInstall : WCFServiceBase, IPostInstall
    {
        /// <summary>
        /// Used in every sqllocaldb command and as the (localdb)\ data source in SetupLocalDb. It
        /// is public and mutable, so a change must be made before the LocalDB methods run, and
        /// DeleteLocalDb only removes the instance named at call time.
        /// </summary>
        public string localDbInstanceName = "LANDETROAlraDex";
        /// <summary>
        /// This is a poll count rather than a true time limit. Each poll sleeps 1000 ms and then
        /// runs sqllocaldb, and the loop stops once the counter exceeds this value, so 30 allows up
        /// to 31 polls plus process time.
        /// </summary>
        public int localDbWaitStateSeconds = 30;

        /// <summary>
        /// checks the internet connection directly and using all proxy configuration
        /// </summary>
        /// <param name="proxySettings">the proxy settings to use to check the connection</param>
        /// <returns>Connection status and internet Ip address</returns>
        public LANDETRO.SEP.Core.PEU.Base.Proxy.SEPProxyTestResult CheckInternetConnection(LANDETRO.SEP.Core.PEU.Base.Proxy.SEPProxySettings proxySettings)
        {
            // Only whether settings were given is logged, not their contents.
            Logger.Info("CheckInternetConnection: Settings provided [{0}] >>", TraceCategory, proxySettings != null);
            SEPProxyTestResult proxyTestResult;
            try
            {
                //Create the client and check the connection
                using (SEPClient<PEU.API.IProxy, SEPFormsInspector> seClient = new SEPClient<PEU.API.IProxy, SEPFormsInspector>(Authentication.Forms))
                {
                    // proxySettings goes unchanged to the remote TestInternetAccessibility call,
                    // null or not. The client is disposed on leaving the using block, also when
                    // the call throws.
                    proxyTestResult = seClient.Client.TestInternetAccessibility(proxySettings);
                }
            }
            catch (Exception e)
            {
                Logger.Error("CheckInternetConnection: Failed with [{0}]", TraceCategory, e.ToString());
                // Any failure, including client construction, becomes a FaultException carrying
                // CheckInternetConnectionFail, with the original message as the fault reason.
                throw new FaultException<SEPPostInstallException>(new SEPPostInstallException(PostInstallError.CheckInternetConnectionFail), e.Message);
            }
            // The remote result may be null; the log allows for that, and null is returned to the
            // caller as is.
            Logger.Info("CheckInternetConnection: Result [{0}]", TraceCategory, proxyTestResult != null ? proxyTestResult.ResultStatus.ToString() : "Null");
            return proxyTestResult;
        }

        /// <summary>
        /// gets the domain name this computer is part of, if domain name is empty string then this computer not part of any domain
        /// </summary>
        /// <returns>domain bios name. if result is empty string then this means exception happened </returns>
        public string GetDomainBiosName()
        {
            Logger.Info("GetDomainBiosName: >>", TraceCategory);
            string domainBiosName = string.Empty;
            try
            {
                // The machine's domain name from GetDomainName is sent to the remote service, and
                // its answer is returned. An empty domain name is sent as is.
                using (SEPClient<DirectoryManagement.Base.IDirectoryManagement, SEPFormsInspector> seClient = new SEPClient<DirectoryManagement.Base.IDirectoryManagement, SEPFormsInspector>(Authentication.Forms))
                {
                    domainBiosName = seClient.Client.GetDomainBiosName(GetDomainName());
                }
                Logger.Info("GetDomainBiosName: Success [{0}] <<", TraceCategory, domainBiosName);
            }
            catch (Exception e)
            {
                // Failures are only logged. An empty return can therefore mean either no domain or
                // a failed call, and callers cannot tell them apart.
                Logger.Error("GetDomainBiosName: Failed with [{0}]", TraceCategory, e.ToString());
            }
            return domainBiosName;
        }

        /// <summary>
        /// checks the connection string validation.
        /// </summary>
        /// <param name="dbConStr">the connection string to validate</param>
        /// <param name="otherConStrings">the other connection strings to check for duplicates against</param>
        /// <returns>the validation result and, on success, the connection string to use.</returns>
        public ConnectionStringResult ValidateDbConnectionString(DbConString dbConStr, DbConString[] otherConStrings)
        {
            // dbConStr is dereferenced here, outside every try, so a null dbConStr throws to the
            // caller instead of yielding a result. otherConStrings may be null.
            Logger.Info("ValidateDbConnectionString. dbType: {0}>>", TraceCategory, dbConStr.Db);
            ConnectionStringResult result = new ConnectionStringResult();
            // The result starts as Successful, and each later stage runs only while it stays so.
            // The first stage that sets another value decides the final ResultType.
            result.ResultType = ConnectionStringResultType.Successful;

            try
            {
                SqlConnectionStringBuilder SQLConnectionString = null;
                try
                {
                    SQLConnectionString = new SqlConnectionStringBuilder(dbConStr.ConnectionString);

                    // The database identity is the catalog, or the attached file name when no
                    // catalog is set. With neither, it is an empty string, so two strings on the
                    // same server without a catalog count as duplicates.
                    string initialDB = string.IsNullOrWhiteSpace(SQLConnectionString.InitialCatalog) ? SQLConnectionString.AttachDBFilename : SQLConnectionString.InitialCatalog;
                    if (otherConStrings != null)
                    {
                        for (int i = 0; i < otherConStrings.Length; i++)
                        {
                            // A malformed entry in otherConStrings throws here and is reported as
                            // InvalidFormat for dbConStr, not for the other entry.
                            SqlConnectionStringBuilder othCon = new SqlConnectionStringBuilder(otherConStrings[i].ConnectionString);
                            string othInitialDB = string.IsNullOrWhiteSpace(othCon.InitialCatalog) ? othCon.AttachDBFilename : othCon.InitialCatalog;

                            // Both parts compare case-insensitively. For example, 'Data
                            // Source=SRV1;Initial Catalog=Main' and an entry 'data
                            // source=srv1;Initial Catalog=MAIN' match, giving DatabaseInUse with
                            // DuplicateAsDb set to that entry's Db. Data sources are compared as
                            // text, so different spellings of one server do not match.
                            if ((SQLConnectionString.DataSource.Equals(othCon.DataSource, StringComparison.InvariantCultureIgnoreCase) && initialDB.Equals(othInitialDB, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                result.ResultType = ConnectionStringResultType.DatabaseInUse;
                                result.DuplicateAsDb = otherConStrings[i].Db;
                                // Only the first duplicate is reported, and entries after it are
                                // never parsed. A malformed entry before a duplicate still gives
                                // InvalidFormat.
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A null element in otherConStrings also ends up here as InvalidFormat.
                    result.ResultType = ConnectionStringResultType.InvalidFormat;
                    Logger.Error("ValidateDbConnectionString: Return: {0} <<  Error: {1}", TraceCategory, result.ResultType, ex.ToString());
                }

                // Only a parsed, non-duplicate string reaches this block, so SQLConnectionString
                // is non-null inside it.
                if (result.ResultType == ConnectionStringResultType.Successful)
                {
                    //test it which also checks for permissions
                    if (dbConStr.Db == DbType.ConfigurationServices)
                    {
                        //enable MARS so separate connections can be made in parallel against single db connection
                        SQLConnectionString.Add("MultipleActiveResultSets", "True");
                    }

                    try
                    {
                        // The string opened here, including MARS when added, is the same text
                        // returned as NewConnectionString on success.
                        using (SqlConnection connection = new SqlConnection(SQLConnectionString.ToString()))
                        {
                            // A SqlException from Open is mapped by number below. Any other
                            // exception from Open goes to the outer catch and gives Unknown.
                            connection.Open();
                            //Also check for create table to make sure we have the access
                            try
                            {
                                using (SqlCommand command = connection.CreateCommand())
                                {
                                    // The table is created and dropped to confirm DDL rights, not
                                    // just login rights. If CREATE succeeds but DROP fails, the
                                    // result is still AlterSchemaAccessDenied and the table is left
                                    // behind.
                                    string probeTable = "AlraDexAlterSchemaTable_" + Guid.NewGuid().ToString("N");
                                    command.CommandText = $"CREATE TABLE [{probeTable}] (col1 int NULL);";
                                    command.ExecuteNonQuery();
                                    command.CommandText = $"DROP TABLE [{probeTable}]";
                                    command.ExecuteNonQuery();
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any failure of the probe, SQL or not, is reported as
                                // AlterSchemaAccessDenied, because the connection itself has
                                // already opened.
                                result.ResultType = ConnectionStringResultType.AlterSchemaAccessDenied;
                                Logger.Error("ValidateDbConnectionString: Return: {0} <<  Error: {1}", TraceCategory, result.ResultType, ex.ToString());
                            }
                        }
                    }
                    catch (SqlException ex)
                    {
                        // Only SqlException.Number, the number of the first error, is examined.
                        // Any number not listed falls through to Unknown.
                        switch (ex.Number)
                        {
                            case 53:
                                result.ResultType = ConnectionStringResultType.ServerNotFound;
                                break;
                            case 4060:
                                result.ResultType = ConnectionStringResultType.DatabaseNotFound;
                                break;
                            case 233:
                            case 18456:
                            case 18470:
                                result.ResultType = ConnectionStringResultType.InvalidCredentials;
                                break;
                            default:
                                result.ResultType = ConnectionStringResultType.Unknown;
                                break;
                        }
                        Logger.Error("ValidateDbConnectionString: Return: {0} <<  Error: {1}", TraceCategory, result.ResultType, ex.ToString());
                    }
                }
                if (result.ResultType == ConnectionStringResultType.Successful)
                {
                    Logger.Info("ValidateDbConnectionString: Success <<", TraceCategory);
                    // NewConnectionString is set only on success. It is the builder's normalized
                    // text, so key spelling and order can differ from the input.
                    result.NewConnectionString = SQLConnectionString.ToString();
                }
            }
            catch (Exception ex)
            {
                // Catches anything outside the inner handlers, such as a non-SQL failure while
                // opening, and reports Unknown.
                result.ResultType = ConnectionStringResultType.Unknown;
                Logger.Error("ValidateDbConnectionString: Return: {0} <<  Error: {1}", TraceCategory, result.ResultType, ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Crete and setup the local db
        /// </summary>
        /// <returns></returns>
        public bool SetupLocalDb()
        {
            try
            {
                // An empty path leaves the working directory at its default, relying on cmd
                // finding sqllocaldb by name.
                string sqlLocalDBExePath = CheckAndGetSqlLocalDBPath();
                using (Process p = new Process())
                {
                    p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    p.StartInfo.CreateNoWindow = true;
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.RedirectStandardOutput = true;
                    p.StartInfo.FileName = "cmd"; //set the file name to cmd.exe so we can multiple commands seperated by &
                    if (!string.IsNullOrWhiteSpace(sqlLocalDBExePath))
                    {
                        p.StartInfo.WorkingDirectory = sqlLocalDBExePath;
                    }
                    // -s starts the instance after creating it. If this first output already
                    // contains Running, the poll loop below is skipped.
                    p.StartInfo.Arguments = $"/C sqllocaldb create {localDbInstanceName} -s"; //set so it exists when done and doesn't wait fro keypress

                    //start
                    p.Start();
                    //wait
                    string temp = p.StandardOutput.ReadToEnd();
                    Logger.Info("SetupLocalDb: " + temp, TraceCategory);
                    // Output is read to the end before waiting, so a full stdout pipe cannot stall
                    // the child while the parent waits.
                    p.WaitForExit();

                    int index = 0;
                    // The Process object is reused: after WaitForExit, each Start launches a new
                    // cmd with the updated Arguments. On timeout the loop only logs and breaks,
                    // and setup still goes on to the login steps; if those throw, the method
                    // returns false.
                    while (!temp.Contains("Running"))
                    {
                        System.Threading.Thread.Sleep(1000);
                        index++;
                        p.StartInfo.Arguments = $"/C sqllocaldb i {localDbInstanceName}";
                        p.Start();
                        temp = p.StandardOutput.ReadToEnd();
                        Logger.Info("SetupLocalDb: Check if instance is running [{0}]. {1}", TraceCategory, index.ToString(), temp);
                        p.WaitForExit();
                        // With the default of 30, this fires on the 31st poll, after roughly 31
                        // seconds of sleeping.
                        if (index > localDbWaitStateSeconds)
                        {
                            Logger.Info("SetupLocalDb: Failed to start LocalDb instance. ", TraceCategory);
                            break;
                        }
                    }

                    //Add the Administrators group and Local System logins to the new local database instance,
                    //and make them sysadmin
                    string administratorsGroupSIDString = "S-1-5-32-544";
                    string localSystemSIDString = "S-1-5-18";

                    // Account names are looked up from the SIDs, so they match the machine's
                    // language. Translate throws if a SID cannot be mapped, and the method then
                    // returns false.
                    string administratorsGroup = new SecurityIdentifier(administratorsGroupSIDString).Translate(typeof(NTAccount)).ToString();
                    string localSystem = new SecurityIdentifier(localSystemSIDString).Translate(typeof(NTAccount)).ToString();

                    SqlConnectionStringBuilder connectionBldr = new SqlConnectionStringBuilder();
                    // Integrated security connects as the Windows account running this process.
                    connectionBldr.DataSource = @"(localdb)\" + localDbInstanceName;
                    connectionBldr.IntegratedSecurity = true;

                    using (SqlConnection conn = new SqlConnection(connectionBldr.ToString()))
                    {
                        conn.Open();

                        using (SqlCommand cmd = conn.CreateCommand())
                        {
                            cmd.Parameters.Clear();
                            cmd.Parameters.AddWithValue("@name", administratorsGroup);
                            cmd.CommandText = "select count(*) from master.dbo.syslogins where name = @name";
                            // A login that already exists is left untouched, so a rerun skips it.
                            // Such a login is not added to sysadmin if it lacked the role.
                            if ((int)cmd.ExecuteScalar() == 0)
                            {
                                // CREATE LOGIN takes no parameter for the name, so the name goes
                                // in brackets with any ] doubled. For example, 'DOM\Ad]min'
                                // becomes [DOM\Ad]]min].
                                cmd.CommandText = $"CREATE LOGIN [{administratorsGroup.Replace("]", "]]")}] FROM WINDOWS";
                                cmd.ExecuteNonQuery();

                                // The @name parameter bound for the count query is reused for the
                                // role call.
                                cmd.CommandText = "EXEC sp_addsrvrolemember @name, 'sysadmin'";
                                cmd.ExecuteNonQuery();
                            }

                            // Parameters are cleared before @name is bound again, since adding
                            // @name a second time would create a duplicate parameter.
                            cmd.Parameters.Clear();
                            cmd.Parameters.AddWithValue("@name", localSystem);
                            cmd.CommandText = "select count(*) from master.dbo.syslogins where name = @name";
                            if ((int)cmd.ExecuteScalar() == 0)
                            {
                                cmd.CommandText = $"CREATE LOGIN [{localSystem.Replace("]", "]]")}] FROM WINDOWS";
                                cmd.ExecuteNonQuery();

                                cmd.CommandText = "EXEC sp_addsrvrolemember @name,  'sysadmin'";
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                }

                //done
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, TraceCategory);
                return false;
            }
        }

        /// <summary>
        /// Restart the local db instance
        /// </summary>
        /// <returns></returns>
        public bool RestartLocalDb()
        {
            try
            {
                string sqlLocalDBExePath = CheckAndGetSqlLocalDBPath();
                using (Process p = new Process())
                {
                    p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    p.StartInfo.CreateNoWindow = true;
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.RedirectStandardOutput = true;
                    p.StartInfo.FileName = "cmd"; //set the file name to cmd.exe so we can multiple commands seperated by &
                    if (!string.IsNullOrWhiteSpace(sqlLocalDBExePath))
                    {
                        p.StartInfo.WorkingDirectory = sqlLocalDBExePath;
                    }

                    //set so it exists when done and doesn't wait fro keypress
                    p.StartInfo.Arguments = $"/C sqllocaldb stop {localDbInstanceName}";

                    //start
                    p.Start();
                    //wait
                    string temp = p.StandardOutput.ReadToEnd();
                    Logger.Info("RestartLocalDb: " + temp, TraceCategory);
                    p.WaitForExit();

                    //start
                    p.StartInfo.Arguments = $"/C sqllocaldb start {localDbInstanceName}";
                    // The stop output is only logged. Start runs even if stop failed, for example
                    // when the instance was not running.
                    p.Start();
                    //wait
                    temp = p.StandardOutput.ReadToEnd();
                    Logger.Info("RestartLocalDb: " + temp, TraceCategory);
                    p.WaitForExit();

                    int index = 0;
                    // Only the output of "start" is checked at first. The polling below mirrors
                    // SetupLocalDb, with the same limit of localDbWaitStateSeconds + 1 polls. A
                    // timeout returns false.
                    while (!temp.Contains("Running"))
                    {
                        System.Threading.Thread.Sleep(1000);
                        index++;
                        // Each poll runs sqllocaldb info for the instance. The loop ends as soon
                        // as that output contains Running.
                        p.StartInfo.Arguments = $"/C sqllocaldb i {localDbInstanceName}";
                        p.Start();
                        temp = p.StandardOutput.ReadToEnd();
                        Logger.Info("SetupLocalDb: Check if instance is running [{0}]. {1}", TraceCategory, index.ToString(), temp);
                        p.WaitForExit();
                        if (index > localDbWaitStateSeconds)
                        {
                            Logger.Info("SetupLocalDb: Failed to start LocalDb instance. ", TraceCategory);
                            return false;
                        }
                    }
                }

                //done
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, TraceCategory);
                return false;
            }
        }

        /// <summary>
        /// Delete the local db instance created
        /// </summary>
        /// <returns></returns>
        public bool DeleteLocalDb()
        {
            try
            {
                string sqlLocalDBExePath = CheckAndGetSqlLocalDBPath();
                using (Process p = new Process())
                {
                    p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    p.StartInfo.CreateNoWindow = true;
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.RedirectStandardOutput = true;
                    p.StartInfo.FileName = "cmd"; //set the file name to cmd.exe so we can multiple commands seperated by &
                    if (!string.IsNullOrWhiteSpace(sqlLocalDBExePath))
                    {
                        p.StartInfo.WorkingDirectory = sqlLocalDBExePath;
                    }

                    //set so it exists when done and doesn't wait fro keypress
                    p.StartInfo.Arguments = $"/C sqllocaldb stop {localDbInstanceName}";

                    //start
                    p.Start();
                    //wait
                    string temp = p.StandardOutput.ReadToEnd();
                    Logger.Info("RestartLocalDb: " + temp, TraceCategory);
                    p.WaitForExit();

                    // Stop runs before delete. Neither output nor exit code is checked, so the
                    // method returns true whenever both commands launch, including when no such
                    // instance exists.
                    p.StartInfo.Arguments = $"/C sqllocaldb delete {localDbInstanceName}";
                    //start
                    p.Start();
                    //wait
                    temp = p.StandardOutput.ReadToEnd();
                    Logger.Info("DeleteLocalDb: " + temp, TraceCategory);
                    p.WaitForExit();
                }

                //done
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, TraceCategory);
                return false;
            }
        }

        /// <summary>
        /// gets the domain name this computer is part of
        /// </summary>
        /// <returns>(string.empty) if this computer not joined to domain</returns>
        public virtual string GetDomainName()
        {
            // Virtual, so a subclass can supply the name; this also changes what GetDomainBiosName
            // sends.
            return IPGlobalProperties.GetIPGlobalProperties().DomainName;
        }

        /// <summary>
        /// Returns an empty string both when sqllocaldb is reachable by name and when the lookup
        /// throws, so callers treat empty as use the default directory. Only a tool that cannot be
        /// reached by name leads to the Program Files search.
        /// </summary>
        private string CheckAndGetSqlLocalDBPath()
        {
            try
            {
                Logger.Info("SQLLOCALDBCHECK: Checking for sql local DB path in environemnt started.", TraceCategory);
                if (!CheckIfSqlPathExists())
                {
                    return GetSqlLocalDbPath();
                }
                // Reached only when the tool is found by name; the search path returns earlier
                // without this log.
                Logger.Info("SQLLOCALDBCHECK: Checking for sql local DB path in environemnt ended.", TraceCategory);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, TraceCategory);
            }
            return string.Empty;
        }

        /// <summary>
        /// Runs sqllocaldb with no arguments and treats any standard output as proof it exists.
        /// When cmd cannot find the command, its error goes to standard error, which is not
        /// redirected, so the captured output stays empty.
        /// </summary>
        private bool CheckIfSqlPathExists()
        {
            using (Process p = new Process())
            {
                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.FileName = "cmd"; //set the file name to cmd.exe so we can multiple commands seperated by &
                p.StartInfo.Arguments = $"/C sqllocaldb";
                p.Start();
                string temp = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return !string.IsNullOrWhiteSpace(temp);
            }
        }

        private string GetSqlLocalDbPath()
        {
            // Searches the 64-bit Program Files SQL Server folder and all its subfolders. A
            // missing folder, or an undefined variable left unexpanded, makes GetFiles throw, and
            // CheckAndGetSqlLocalDBPath turns that into an empty path.
            string[] filePaths = Directory.GetFiles(Path.Combine(Environment.ExpandEnvironmentVariables("%ProgramW6432%"), "Microsoft SQL Server\\"), "sqllocaldb.exe", SearchOption.AllDirectories);
            if (filePaths.Count() == 0)
            {
                return string.Empty;
            }
            // When several copies exist, the first one returned by GetFiles wins, and that order
            // is not sorted by version.
            return Path.GetDirectoryName(filePaths.First());
        }
    }
}
