#region

using System;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Xml;
using System.IO;
using System.Threading;
using System.DirectoryServices;
using System.Xml.Serialization;
using System.Collections.Generic;
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
using LANDETRO.SEP.Core.ConfigurationService.Base.Services;
using LANDETRO.SEP.Core.ConfigurationService.Base.Settings;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.WCF.Base;
using LANDETRO.SEP.WCF.Client;
using Microsoft.Win32;

#endregion

namespace LANDETRO.SEP.Provisioning
{
    public class XmlProvisioningBackend : WCFServiceBase, IProvisioning, IDisposable
    {

        Base.Provisioning tenants;
        const string CAT = "XmlProvisioningBackend";
        const string MutexName = "LANDETRO.SEP.Provisioning.C618400F-A58C-44A6-B2D5-BEDAC5E73D0B";
        const string sepOu = "LANDETRO SEP";
        const string systemOu = "GFIVP_System";
        const string suGrp = "SuperUsers";
        const string suGrpDisplay = "Super Users";
        static readonly string ADMIN_PW = ConfigurationManager.AppSettings["TenantAdminPassword"];
        EventWaitHandle dirtyFlag;
        DateTime loadedWriteTime;
        readonly string TENANT_FILENAME = "Tenants.xml";
        IDirectoryHelper directoryHelper;

        /// <summary>
        /// Gets or sets the directory helper.
        /// </summary>
        /// <value>
        /// The directory helper.
        /// </value>
        public IDirectoryHelper DirectoryHelper
        {
            get { return directoryHelper; }
            set { directoryHelper = value; }
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref = "XmlProvisioningBackend" /> class.
        /// </summary>
        public XmlProvisioningBackend()
        {

            // initialize directory helper towards current machine
            directoryHelper = new ADHelper(string.Empty);

            // get settings path
            var dir = ConfigurationManager.AppSettings["SettingsDir"];

            if (!string.IsNullOrEmpty(dir))
            {
                // set tenant path to configured settings directory.
                TENANT_FILENAME = Path.Combine(dir, TENANT_FILENAME);

            }

            // the file is found by the same path, and its write time compared, whatever the working folder is later
            TENANT_FILENAME = Path.GetFullPath(TENANT_FILENAME);

            // make sure that the dirty flag has been instantiated
            if (dirtyFlag == null)
            {
                // this flag is set to dirty so that an initial load for every process happens.
                dirtyFlag = new EventWaitHandle(true, EventResetMode.ManualReset, "LANDETRO.SEP.Provisioning.DirtyFlagHandle");
            }

            LoadXml();

        }


        /// <summary>
        ///     Gets or sets the provisioning data.
        /// </summary>
        /// <value>The provisioning data.</value>
        Base.Provisioning ProvisioningData
        {
            get
            {
                // verify that the tenants has been changed by some other process
                if (dirtyFlag.WaitOne(0) || File.GetLastWriteTimeUtc(TENANT_FILENAME) != loadedWriteTime)
                {
                    LoadXml();
                }

                // make sure the tenant list has been insatiated
                if (tenants == null)
                {
                    tenants = new Base.Provisioning();
                }

                return tenants;
            }
            set { tenants = value; }
        }


        void LoadXml()
        {
            // log
            Logger.Info("LoadXml: Loading tenant file", CAT);

            // reset the tenants
            tenants = null;

            // remember which version of the file is loaded
            loadedWriteTime = File.GetLastWriteTimeUtc(TENANT_FILENAME);

            // declare the XML document
            XmlDocument tenantsFile = new XmlDocument();
            // With no resolver, external DTDs and entities in the tenant file are not fetched
            // during Load.
            tenantsFile.XmlResolver = null;

            try
            {
                // load the tenants file
                tenantsFile.Load(TENANT_FILENAME);

                // load in settings
                using (StringReader sr = new StringReader(tenantsFile.OuterXml))
                using (XmlReader reader = new XmlNodeReader(tenantsFile))
                {

                    // create a serializer for the provisioning data
                    var serializer = new XmlSerializer(typeof (Base.Provisioning));

                    // deserialize and store result
                    tenants = (Base.Provisioning) serializer.Deserialize(reader);
                }

            }
            catch (FileNotFoundException)
            {
                Logger.Warn("Could not find tenants file at path: {0}. File will be created upon first save.", CAT, TENANT_FILENAME);
            }
            catch (Exception ex)
            {
                // Error occured when deserializing. File could possibly be corrupted.
                Logger.Error("LoadXml: {0}", CAT, ex.Message);
                Logger.Warn("LoadXml: Backing up file and using a new one.", CAT);
                try
                {
                    if (File.Exists(TENANT_FILENAME))
                    {
                        // backup corrupted tenants file
                        File.Move(TENANT_FILENAME, Path.ChangeExtension(TENANT_FILENAME, "bak"));
                    }
                }
                catch (Exception backupEx)
                {
                    // failed to backup corrupted file. Log and leave.
                    Logger.Error("LoadXml: Could not backup file: {0}", CAT, backupEx.Message);
                }
            }

            // remove the dirty flag
            this.dirtyFlag.Reset();

        }


        void SaveXml()
        {
            Logger.Info("Saving tenants file...", CAT);

            try
            {
                // create a new xml document
                var d = new XmlDocument();

                // convert from settings class to xml
                using (var sw = new StringWriter())
                {
                    var serializer = new XmlSerializer(typeof (Base.Provisioning));
                    // ProvisioningData may reload from disk before serializing, when another
                    // process has saved in the meantime.
                    serializer.Serialize(sw, ProvisioningData);

                    d.LoadXml(sw.ToString());
                    sw.Flush();
                }

                // save document to disk
                using (var writer = new StreamWriter(TENANT_FILENAME, false, Encoding.UTF8))
                {
                    d.Save(writer);
                }

                // remember which version of the file is loaded
                loadedWriteTime = File.GetLastWriteTimeUtc(TENANT_FILENAME);

                // set the dirty flag
                dirtyFlag.Set();
            }
            catch (Exception ex)
            {
                // Save failures are logged and thrown again, so callers that add or remove a
                // tenant see that the change never reached disk.
                Logger.Error("SaveXml: Could not save tenant changes to file: {0}", CAT, ex.Message);
                throw;
            }
        }

        /// <summary>
        ///     Tenants with the same name are considered the same.
        /// </summary>
        /// <param name = "tenantName">Name of the tenant.</param>
        public bool TenantExists(string tenantName)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<ArgumentException>(new ArgumentException("Value is invalid", "tenantName"));
            }
        
            // Callers such as AddTenant and DeleteTenant already hold this mutex when they call
            // here, so this assumes CrossProcessLockFactory's lock can be re-entered by the thread
            // that owns it.
            using (CrossProcessLockFactory.CreateCrossProcessLock(MutexName))
            {
                try
                {
                    // Names are compared case-insensitively with the invariant culture, so "Acme"
                    // and "ACME" count as the same tenant.
                    return ProvisioningData.Tenants.FirstOrDefault(t => tenantName.Equals(t.TenantName, StringComparison.InvariantCultureIgnoreCase)) !=
                           null;
                }
                catch (Exception ex)
                {
                    Logger.Error("TenantExists: {0}", CAT, ex.Message);

                    // something bad happened, assume we can overwrite
                    return false;
                }
            }

        }

        public void AddTenant(string tenantName)
        {
            // The 15-character limit applies to both AddTenant overloads.
            if (string.IsNullOrEmpty(tenantName) || tenantName.Length > 15)
            {
                throw new FaultException<SEPProvisioningException>(new SEPProvisioningException(SEPProvisioningErrorType.InvalidTenantName));
            }

            using (CrossProcessLockFactory.CreateCrossProcessLock(MutexName))
            {
                // check if another tenant exist already.
                if (ProvisioningData.Tenants.Any())
                {
                    Logger.Info("AddTenant: Tenants already exists.", CAT);
                    throw new FaultException<SEPProvisioningException>(new SEPProvisioningException(SEPProvisioningErrorType.TenantAlreadyExists));
                }

                var tenant = new Tenant
                {
                    DisplayName = tenantName,
                    TenantName = tenantName
                };
                // set the ldap path
                try
                {
                    // A fresh GUID is the fallback, used when the registry key is absent, cannot be
                    // read or has no HandshakeKey value.
                    var handshakeKey = Guid.NewGuid().ToString();

                    RegistryKey regKey = null;

                    string data;
                    using (DirectoryEntry rootAD = new DirectoryEntry("LDAP://RootDSE"))
                    {
                        data = rootAD.Properties["defaultNamingContext"].Value.ToString();
                    }

                    tenant.LdapUrl = "LDAP://" + string.Join(".", data.Split(new string[] { "DC=", ",DC=" }, StringSplitOptions.RemoveEmptyEntries));

                    try
                    {
                        regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\LANDETRO\ALRADEX");

                        if (regKey != null)
                        {
                            handshakeKey = (String)regKey.GetValue("HandshakeKey") ?? handshakeKey;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Warn("AddTenant: Could not retrieve handshake key from registry. Using a generated key, failed with [{0}].", CAT, ex.ToString());
                    }
                    finally
                    {
                        // Runs in finally, so the key is set whether the registry read succeeded
                        // or failed.
                        tenant.HandshakeKey = handshakeKey;

                        if (regKey != null)
                        {
                            regKey.Close();
                        }

                    }
                      
                }
                catch (Exception ex)
                {
                    Logger.Error("AddTenant: Could not retrieve LDAP Url failed with [{0}].", CAT, ex.ToString());
                    // Failing to read RootDSE means no domain can be reached, so the caller gets
                    // LdapUrlFailure and nothing is saved.
                    throw new FaultException<SEPProvisioningException>(new SEPProvisioningException(SEPProvisioningErrorType.LdapUrlFailure));
                }             

                // try to add the tenant
                try
                {
                    ProvisioningData.Tenants.Add(tenant);

                    // save to file
                    SaveXml();
                }
                catch (Exception ex)
                {
                    Logger.Error("AddTenant: {0}", CAT, ex.ToString());
                    throw new FaultException<SEPProvisioningException>(new SEPProvisioningException(SEPProvisioningErrorType.UnknownError), ex.Message);

                }
            }
        }

        public void AddTenant(Tenant tenant, string suUserName, string suPassword, bool hostingOnly)
        {
            if (tenant == null)
            {
                throw new FaultException<SEPProvisioningException>(new SEPProvisioningException(SEPProvisioningErrorType.NullTenant));
            }

            if (string.IsNullOrEmpty(tenant.TenantName) || tenant.TenantName.Length > 15)
            {
                throw new FaultException<SEPProvisioningException>(new SEPProvisioningException(SEPProvisioningErrorType.InvalidTenantName));
            }

            if (string.IsNullOrEmpty(suUserName) || suUserName.Length > 20)
            {
                throw new FaultException<SEPProvisioningException>(new SEPProvisioningException(SEPProvisioningErrorType.InvalidSuperUserName));
            }

            using (CrossProcessLockFactory.CreateCrossProcessLock(MutexName))
            {
                // check if the tenant exists already
                if (TenantExists(tenant.TenantName))
                {
                    Logger.Info("AddTenant: Tenant {0} already exists.", CAT, tenant.TenantName);
                    throw new FaultException<SEPProvisioningException>(new SEPProvisioningException(SEPProvisioningErrorType.TenantAlreadyExists));
                }

                try
                {
                    // The directory objects are created before the tenant is recorded. A failure
                    // in the super user or the save leaves those objects in place, with no tenant
                    // entry that points at them.
                    bool structureCreated = this.CreateDirectoryStructure(tenant, hostingOnly);

                    bool superUserCreated = true;

                    // do not create superuser when hosting only environment is selected.
                    if (!hostingOnly)
                    {

                        // Hosting-only tenants get no super user and no SuperUsers group, which
                        // matches the same skip in CreateDirectoryStructure.
                        superUserCreated = CreateSuperUser(tenant.LdapUrl, suUserName, suPassword);

                    }

                    if (structureCreated && superUserCreated)
                    {

                        // add to list of tenants
                        ProvisioningData.Tenants.Add(tenant);

                        // save to file
                        SaveXml();

                        // create configuration manager client
                        using (var client = new SEPClient<IConfigurationManager, SEPFormsInspector>(new CsCallback(), Authentication.RetryUsingWindowsIdentity))
                        {
                            // initialize the configuration service
                            client.Client.InitializeTenantConfiguration(tenant.TenantName);
                        }

                    }
                    else
                    {
                        // This fault is thrown inside the try, so the catch below catches it and
                        // throws the same error type again.
                        throw new FaultException<SEPProvisioningException>(new SEPProvisioningException(SEPProvisioningErrorType.DirectoryObjectCreationFailed));
                    }
                }
                catch (Exception ex)
                {
                    if (ex is DirectoryServicesCOMException)
                    {
                        DirectoryServicesCOMException dirEx = ex as DirectoryServicesCOMException;
                        // ExtendedErrorMessage carries the LDAP "data" code; when it is 0x52D the
                        // super user password was refused by the domain's password policy, which
                        // is reported to the caller as its own error type instead of the general
                        // failure.
                        string errorCode = RetrieveLDAPErrorCodeFromMessage(dirEx.ExtendedErrorMessage);

                        if (errorCode.Equals("52D", StringComparison.InvariantCultureIgnoreCase))
                        {
                            Logger.Error("The supplied password is incorrect: {0}", CAT, "Unable to update the password. The value provided for the new password does notmeet the length, complexity, or history requirements of the domain.");
                            throw new FaultException<SEPProvisioningException>(new SEPProvisioningException(SEPProvisioningErrorType.PasswordComplexityFailure));
                        }
                    }

                    Logger.Error("AddTenant: {0}", CAT, ex.ToString());
                    throw new FaultException<SEPProvisioningException>(new SEPProvisioningException(SEPProvisioningErrorType.DirectoryObjectCreationFailed));
                }
            }

        }

        public bool EditTenantDisplayName(string tenantName, string newDisplayName)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPProvisioningException>(new SEPProvisioningException(SEPProvisioningErrorType.InvalidTenantName));
            }
        
            if (string.IsNullOrEmpty(newDisplayName))
            {
                throw new FaultException<SEPProvisioningException>(new SEPProvisioningException(SEPProvisioningErrorType.InvalidDisplayName));
            }

            using (CrossProcessLockFactory.CreateCrossProcessLock(MutexName))
            {
                if (TenantExists(tenantName))
                {
                    try
                    {
                        // get the target tenant
                        var tenant = GetTenant(tenantName);

                        // clone the tenant
                        var updatedTenant = tenant.Clone();

                        // update the display name
                        updatedTenant.DisplayName = newDisplayName;

                        // remove original tenant from list
                        var origIndex = ProvisioningData.Tenants.IndexOf(tenant);
                        ProvisioningData.Tenants.RemoveAt(origIndex);

                        // insert the updated in the place of the original
                        ProvisioningData.Tenants.Insert(origIndex, updatedTenant);

                        // persist tenants
                        SaveXml();

                        return true;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("EditTenantDisplayName: {0}", CAT, ex.Message);
                        return false;
                    }
                }

                Logger.Error("EditTenantDisplayName: Tenant {0} does not exist.", CAT, tenantName);
                return false;
            }
        }

        public bool DeleteTenant(string tenantName)
        {
            return DeleteTenant(tenantName, true);
        }

        public bool DeleteTenant(string tenantName, bool removeDirectoryStructure)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPProvisioningException>(new SEPProvisioningException(SEPProvisioningErrorType.InvalidTenantName));
            }

            using (CrossProcessLockFactory.CreateCrossProcessLock(MutexName))
            {
                if (TenantExists(tenantName))
                {
                    try
                    {

                        // DeleteTenant already matched this name, so this lookup finds the tenant
                        // unless another process removed it in between.
                        Tenant tenant = ProvisioningData.Tenants.FirstOrDefault(t => tenantName.Equals(t.TenantName, StringComparison.InvariantCultureIgnoreCase));


                        if (ProvisioningData.Tenants.Remove(tenant))
                        {
                            if (removeDirectoryStructure)
                            {
                                // The tenant is removed from the list first, because
                                // RemoveTenantDirectoryStructure uses the remaining count to
                                // decide whether to delete the shared OUs. The file is saved only
                                // after the directory cleanup.
                                RemoveTenantDirectoryStructure(tenant);
                            }

                            SaveXml();
                            return true;
                        }

                        return false;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("DeleteTenant: {0}", CAT, ex.Message);
                        return false;
                    }
                }

                Logger.Error("DeleteTenant: Tenant {0} could not be found.", CAT, tenantName);
                return false;
            }
        }

        /// <summary>
        /// Determines whether [is single tenant] [the specified tenant].
        /// </summary>
        /// <param name="tenant">The tenant.</param>
        public bool IsSingleTenant(out Tenant tenant)
        {
            // initially assume no tenants exist
            tenant = null;

            using (CrossProcessLockFactory.CreateCrossProcessLock(MutexName))
            {
                try
                {

                    // check if exactly one tenant exists
                    if (ProvisioningData.Tenants.Count == 1)
                    {
                        // if only one tenant exist, give out reference to that tenant
                        tenant = ProvisioningData.Tenants[0] != null ? ProvisioningData.Tenants[0].Clone() : null;

                        return true;
                    }

                    // tenant count != 1
                    return false;
                }
                catch (Exception ex)
                {
                    Logger.Error("IsSingleTenant: {0}", CAT, ex.Message);

                    // something bad happened; assume multiple tenants
                    return false;
                }
            }
        }

        /// <summary>
        ///     Determines whether this installation only has a single tenant.
        /// </summary>
        /// <param name = "tenantName">The name of the only tenant in this installation.</param>
        /// <returns>True if this service instance only handles a single tenant, otherwise false.</returns>
        public bool IsSingleTenant(out string tenantName)
        {
            // initially assume no tenants exist
            tenantName = null;

            Tenant tenant;

            // check if there is only one tenant
            bool single = IsSingleTenant(out tenant);

            // check if the tenant name can be returned
            if (tenant == null)
            {
                return false;
            }

            if (single)
            {
                tenantName = tenant.TenantName;
            }

            return single;
        }

        /// <summary>
        /// Returns a list of all tenant names. If no tenants are found, an empty list is returned.
        /// </summary>
        public IEnumerable<string> GetTenantNames()
        {
            using (CrossProcessLockFactory.CreateCrossProcessLock(MutexName))
            {
                try
                {
                    // The names are copied while the lock is held, so a failure during enumeration
                    // is caught here.
                    return ProvisioningData.Tenants.Select(t => t.TenantName).ToList();
                }
                catch (Exception ex)
                {
                    Logger.Error("GetTenantNames: Could not get tenant names: {0}", CAT, ex.Message);
                    return Enumerable.Empty<string>();
                }
            }
        }

        /// <summary>
        /// Retrieves all available tenants. If no tenants are found, and empty collection is returned.
        /// </summary>
        public IEnumerable<Tenant> GetTenants()
        {
            using (CrossProcessLockFactory.CreateCrossProcessLock(MutexName))
            {
                try
                {
                    // Returns the live list without a copy, so callers share it without holding
                    // the lock.
                    return ProvisioningData.Tenants;
                }
                catch (Exception ex)
                {
                    Logger.Error("GetTenants: Could not get tenants: {0}", CAT, ex.Message);
                    return Enumerable.Empty<Tenant>();
                }
            }
        }

        /// <summary>
        /// Gets the tenant with the specified name. Assumed unique in this system.
        /// </summary>
        /// <param name="tenantName">Name of the tenant.</param>
        public Tenant GetTenant(string tenantName)
        {
            Tenant executionTenant = null;

            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPProvisioningException>(new SEPProvisioningException(SEPProvisioningErrorType.InvalidTenantName));
            }

            using (CrossProcessLockFactory.CreateCrossProcessLock(MutexName))
            {
                try
                {
                    
                    // Returns the stored instance, not a clone. Failures are logged and give null,
                    // the same result as "not found".
                    executionTenant = ProvisioningData.Tenants.FirstOrDefault(t => tenantName.Equals(t.TenantName, StringComparison.InvariantCultureIgnoreCase));
                }
                catch (Exception ex)
                {
                    Logger.Error("GetTenant: Could not get tenants with name: {0}. {1}", CAT, tenantName, ex.Message);
                }
            }

            return executionTenant;
        }

        public Guid GetSuperUserGroupGuid(string tenantName)
        {

            // get the tenant from the provisioning system
            Tenant tenant = GetTenant(tenantName);

            // make sure there is a tenant
            if (tenant == null)
            {
                Logger.Warn("GetSuperUserGroupGuid: Tenant {0} was not found.", CAT, tenantName);

                // return an empty GUID
                return Guid.Empty;
            }

            // set the directory helper to the tenants LDAP
            directoryHelper.LdapPath = tenant.LdapUrl;

            try
            {
                // get and store the guid from the selected LDAP directory
                return directoryHelper.GetObjectGuid(string.Format("{0}/CN={1},OU={2},OU={3},{4}",
                                                                           tenant.LdapUrl,
                                                                           suGrp,
                                                                           systemOu,
                                                                           sepOu,
                                                                           directoryHelper.GetDefaultNamingContext()));

            }
            catch (Exception ex)
            {
                // check if the exception was an LDAP exception
                if (ex is DirectoryServicesCOMException)
                {
                    // check for the type of exception: Not found
                    if (((DirectoryServicesCOMException)ex).ErrorCode == -2147016656)
                    {
                        // custom error report
                        throw new FaultException<SEPProvisioningException>(new SEPProvisioningException(SEPProvisioningErrorType.SuperUserNotInDirectory));

                    }

                    // custom error report
                    throw new FaultException<SEPProvisioningException>(new SEPProvisioningException(SEPProvisioningErrorType.UnknownError));

                }

                // else: custom error report
                throw new FaultException<SEPProvisioningException>(new SEPProvisioningException(SEPProvisioningErrorType.UnknownError));


            }

        }

        /// <summary>
        /// Gets the master tenant name.
        /// </summary>
        public string GetMasterTenantName()
        {
            // Not taken under the mutex, unlike the other reads.
            return ProvisioningData.MasterTenant;
        }

        /// <summary>
        /// Switches to MSP environment; setting one of the environments as the master environment.
        /// </summary>
        public void SwitchToMspEnvironment()
        {
            using (CrossProcessLockFactory.CreateCrossProcessLock(MutexName))
            {
                // Does nothing if there are no tenants. The first tenant in file order becomes the master.
                if (ProvisioningData.Tenants.Count == 0)
                {
                    Logger.Warn("SwitchToMspEnvironment: No tenants exist.", CAT);
                    return;
                }

                ProvisioningData.MasterTenant = ProvisioningData.Tenants[0].TenantName;
                SaveXml();
            }
        }

        public void Dispose()
        {
            // dispose of the dirty flag object
            if (dirtyFlag != null && !dirtyFlag.SafeWaitHandle.IsClosed)
            {
                dirtyFlag.Close();
            }
        }


        #region DirectoryServices functionality

        /// <summary>
        /// Creates the directory structure.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="hostingOnly">if set to <c>true</c> [hosting only].</param>
        bool CreateDirectoryStructure(Tenant target, bool hostingOnly)
        {
            // setup directory helper
            directoryHelper.LdapPath = target.LdapUrl;

            string defaultNamingContext = directoryHelper.GetDefaultNamingContext();

            #region root sep ou creation

            // create all SEP OUs

            //Create root OU with name LANDETRO SEP
            Logger.Info("CreateDirectoryStructure: Creating {0} root OU.", CAT, sepOu);
            // The shared root OU is created again for every tenant. Whether that succeeds when the
            // OU already exists depends on IDirectoryHelper.CreateObject.
            if (!CreateObject(target.LdapUrl, sepOu, "The container for all LANDETRO SEP tenants.", "OrganizationalUnit"))
            {
                return false;
            }

            //Create OU with name GFIVP_System under LANDETRO SEP OU
            Logger.Info("CreateDirectoryStructure: Creating {0} OU.", CAT, systemOu);
            string path = string.Format("{0}/OU={1},{2}",
                                        target.LdapUrl,
                                        sepOu,
                                        defaultNamingContext);
            if (!CreateObject(target.LdapUrl,
                              systemOu,
                              "The container for all super users.",
                              "OrganizationalUnit",
                              path))
            {
                return false;
            }

            //Create group named SuperUsers under GFIVP_System OU
            if (!hostingOnly)
            {

                Logger.Info("CreateDirectoryStructure: Creating {0} group.", CAT, suGrp);
                path = string.Format("{0}/OU={1},OU={2},{3}",
                                     target.LdapUrl,
                                     systemOu,
                                     sepOu,
                                     defaultNamingContext);
                if (!CreateObject(target.LdapUrl,
                                  suGrp,
                                  "The group containing all super users.",
                                  "group",
                                  path,
                                  suGrpDisplay))
                {
                    return false;
                }
            }

            #endregion

            #region tenant ouS creation

            //Create tenant OUS
            Logger.Info("CreateDirectoryStructure: Creating tenant OU.", CAT);
            path = string.Format("{0}/OU={1},{2}",
                                 target.LdapUrl,
                                 sepOu,
                                 defaultNamingContext);
            if (!CreateObject(target.LdapUrl,
                              target.TenantName,
                              string.Format("The container for all users of tenant {0}.", target.TenantName),
                              "OrganizationalUnit",
                              path))
            {
                return false;
            }

            //Create tenant administrators group

            Logger.Info("CreateDirectoryStructure: Creating Administrators group for tenant OU.", CAT);
            path = string.Format("{0}/OU={1},OU={2},{3}",
                                 target.LdapUrl,
                                 target.TenantName,
                                 sepOu,
                                 defaultNamingContext);
            if (!CreateObject(target.LdapUrl,
                              string.Format("{0} Administrators", target.TenantName),
                              "The group containing all administrators.",
                              "group",
                              path,
                              string.Format("{0} Administrators", target.TenantName)))
            {
                return false;
            }

            #endregion

            Logger.Info("CreateDirectoryStructure: Creating Administrator for tenant.", CAT);
            path = string.Format("{0}/OU={1},OU={2},{3}",
                                 target.LdapUrl,
                                 target.TenantName,
                                 sepOu,
                                 defaultNamingContext);
            /* add the tenant user to the administrators tenant group*/
            string memberOf = string.Format("{0}/CN={1},OU={2},OU={3},{4}",
                                            target.LdapUrl,
                                            string.Format("{0} Administrators", target.TenantName),
                                            target.TenantName,
                                            sepOu,
                                            directoryHelper.GetDefaultNamingContext());
            string userLdapPath = string.Format("CN={0},OU={1},OU={2},{3}",
                                                string.Format("Admin{0}", target.TenantName),
                                                target.TenantName,
                                                sepOu,
                                                directoryHelper.GetDefaultNamingContext());
            bool userExisted = false;



            // The admin account gets the password of the TenantAdminPassword setting. Its group
            // membership is added only when the account is newly created, so an account that
            // already existed keeps whatever membership it had.
            if (directoryHelper.AddUser(string.Format("Admin{0}", target.TenantName),
                                        string.Format("Administrator@{0}", target.TenantName),
                                        ADMIN_PW,
                                        string.Format("LDAP://OU={0},OU={1},{2}",
                                                      target.TenantName,
                                                      sepOu,
                                                      directoryHelper.GetDefaultNamingContext()),
                                        true,
                                        ref userExisted))
            {
                Logger.Info("User created successfully or already exists", CAT);
                if (!userExisted)
                {
                    Logger.Info("Adding user to administrators group", CAT);
                    if (!directoryHelper.AddMemberToGroup(memberOf, userLdapPath))
                    {
                        // Failing to add the admin to its group is only logged. Provisioning still
                        // reports success.
                        Logger.Error("Could not add user to administrators group", CAT);
                    }
                }
            }
            else
            {
                Logger.Error("CreateDirectoryStructure: Could not create Administrator for tenant {0}.", CAT, target.TenantName);
                return false;
            }

            // check if this is hosting only or hosting with support
            if (!hostingOnly)
            {
                Logger.Info("Assigning group membership for hosting + support environment", CAT);

                /* Add the ADMIN<CUSTOMERNAME> group to the global admins group for this AD controller's domain */
                path = string.Format("{0}/CN={1},OU={2},OU={3},{4}",
                                     target.LdapUrl,
                                     string.Format("{0} Administrators", target.TenantName),
                                     target.TenantName,
                                     sepOu,
                                     defaultNamingContext);
                // Adds the SuperUsers group as a member of the tenant Administrators group, so
                // super users get admin rights in every tenant with support.
                // RemoveTenantDirectoryStructure checks this same membership.
                if (directoryHelper.AddMemberToGroup(path,
                                                     string.Format("CN={0},OU={1},OU={2},{3}",
                                                                   suGrp,
                                                                   systemOu,
                                                                   sepOu,
                                                                   defaultNamingContext)))
                {
                    Logger.Info("CreateDirectoryStructure: Successfully added {0} group to tenant administrators group.", CAT, suGrp);
                }
                else
                {
                    Logger.Error("CreateDirectoryStructure: Could not add {0} group to tenant administrators group", CAT, suGrp);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Creates the object.
        /// </summary>
        /// <param name="ldapUrl">The LDAP URL.</param>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        /// <param name="schemaClassName">Name of the schema class.</param>
        /// <param name="ldapPath">The LDAP path.</param>
        /// <param name="displayName">The display name.</param>
        bool CreateObject(string ldapUrl, string name, string description, string schemaClassName, string ldapPath = null, string displayName = null)
        {

            // setup directory helper
            directoryHelper.LdapPath = ldapUrl;

            // do the on-the-fly action
            if (directoryHelper.CreateObject(name, description, ldapPath, schemaClassName, displayName))
            {
                Logger.Info("CreateObject: Successfully created {0} {1}.", CAT, name, schemaClassName);
            }
            else
            {
                Logger.Error("CreateObject: Could not create {0} {1}", CAT, schemaClassName, name);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes the specified object, including all sub objects.
        /// </summary>
        /// <param name="ldapUrl">The LDAP URL.</param>
        /// <param name="ldapPath">The LDAP path.</param>
        bool DeleteTree(string ldapUrl, string ldapPath)
        {

            // setup directory helper
            directoryHelper.LdapPath = ldapUrl;


            if (directoryHelper.DeleteObject(ldapPath))
            {
                Logger.Info("DeleteTree: Successfully deleted object tree starting at {0}", CAT, ldapPath);

            }
            else
            {

                Logger.Error("DeleteTree: Could not delete object tree starting at {0}", CAT, ldapPath);

                return false;
            }

            return true;

        }

        /// <summary>
        /// Creates the super user.
        /// </summary>
        /// <param name="ldapUrl">The LDAP URL.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        bool CreateSuperUser(string ldapUrl, string userName, string password)
        {

            // at this point, users OU has been created. Now create SuperUser
            Logger.Info("Creating super user {0}", CAT, userName);

            directoryHelper.LdapPath = ldapUrl;

            // assume super user already exists
            var userExisted = false;

            //Polulate super users group memberof
            string memberOf = string.Format("{0}/CN={1},OU={2},OU={3},{4}",
                                            ldapUrl,
                                            suGrp,
                                            systemOu,
                                            sepOu,
                                            directoryHelper.GetDefaultNamingContext());
            // The DN relative to the naming context, which AddMemberToGroup takes as the member.
            // The group itself is given with its full LDAP URL.
            string superUserLdapPath = string.Format("CN={0},OU={1},OU={2},{3}",
                                                     userName,
                                                     systemOu,
                                                     sepOu,
                                                     directoryHelper.GetDefaultNamingContext());
            if (directoryHelper.AddUser(userName,
                                        string.Format("{0}@landetro.{1}",
                                                      userName,
                                                      GetDomainFromLdapUrl(ldapUrl)),
                                        password,
                                        string.Format("LDAP://OU={0},OU={1},{2}",
                                                      systemOu,
                                                      sepOu,
                                                      directoryHelper.GetDefaultNamingContext()),
                                        ref userExisted))
            {
                Logger.Info("User created successfully or already exists.", CAT);
                if (!userExisted)
                {
                    Logger.Info("Adding super user to super users group.", CAT);
                    if (!directoryHelper.AddMemberToGroup(memberOf, superUserLdapPath))
                    {
                        Logger.Error("Could not add super user to super users group", CAT);
                        // A new super user that cannot join the group fails the whole AddTenant
                        // call. For an existing user, group membership is not checked.
                        return false;
                    }
                }

                return true;
            }

            return false;

        }

        /// <summary>
        /// Removes the directory structure.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <remarks>This may only be called once the tenant data has been removed from disk.</remarks>
        void RemoveTenantDirectoryStructure(Tenant target)
        {

            // setup directory helper
            directoryHelper.LdapPath = target.LdapUrl;

            string defaultNamingContext = directoryHelper.GetDefaultNamingContext();

            Logger.Info("RemoveTenantDirectoryStructure: Removing tenant OU.", CAT);
            /* Delete tenant user OU*/
            if (!DeleteTree(target.LdapUrl,
                            string.Format("{0}/OU={1},OU={2},{3}",
                                          target.LdapUrl,
                                          target.TenantName,
                                          sepOu,
                                          defaultNamingContext)))
            {
                return;
            }

            /* check if this was the last tenant */

            string superUsersGroupMemberOf = string.Format("CN={0},OU={1},OU={2},{3}",
                                                           suGrp,
                                                           systemOu,
                                                           sepOu,
                                                           defaultNamingContext);

            // The tenant has already been taken out of the list, so a count of zero means it was
            // the last one. The whole SEP tree, including the SuperUsers group, then goes.
            if (ProvisioningData.Tenants.Count == 0)
            {
                /* delete remaining SEP tree */

                if (DeleteTree(target.LdapUrl,
                               string.Format("{0}/OU={1},{2}",
                                             target.LdapUrl,
                                             sepOu,
                                             defaultNamingContext)))
                {
                    Logger.Info("RemoveTenantDirectoryStructure: Last tenant deleted; directory structure removed completely.", CAT);
                    return;
                }

                // else
                Logger.Error("RemoveTenantDirectoryStructure: Could not remove directory structure", CAT);
                return;
            }

            /* check if we need to remove SU group - if no tenants remains with Support enabled environment */
            Logger.Info("Attempting to remove {0} group", CAT, suGrp);

            /* Init delete super users group as true. If other existing tenant still has support do not delete super users OU and 
             super users group.*/

            bool deleteSuperUsersGroup = true;

            /* check for other tenants with support remaining */
            foreach (Tenant tenants in ProvisioningData.Tenants)
            {
                string checkAdminsGroupMemberShip = string.Format("{0}/CN={1},OU={2},OU={3},{4}",
                                                                  target.LdapUrl,
                                                                  string.Format("{0} Administrators", tenants.TenantName),
                                                                  tenants.TenantName,
                                                                  sepOu,
                                                                  defaultNamingContext);

                // A remaining tenant whose Administrators group still contains SuperUsers is a
                // support tenant, so the shared system OU must stay.
                if (!tenants.TenantName.Equals(target.TenantName, StringComparison.InvariantCultureIgnoreCase) &&
                    directoryHelper.IsGroupMember(checkAdminsGroupMemberShip, superUsersGroupMemberOf))
                {
                    /* tenant with support environment is active. No need to proceed further with the check*/
                    deleteSuperUsersGroup = false;
                    break;
                }
            }


            if (deleteSuperUsersGroup)
            {
                // Deletes the whole system OU, the super user accounts with it, not only the
                // group.
                if (DeleteTree(target.LdapUrl,
                               string.Format("{0}/{1}", target.LdapUrl, string.Format("OU={0},OU={1},{2}",
                                                                                      systemOu,
                                                                                      sepOu,
                                                                                      defaultNamingContext))))
                {

                    Logger.Info("Removed {0} OU.", CAT, systemOu);

                    return;
                }
                    
                // else
                    Logger.Error("Could not remove {0} OU.", CAT , systemOu);

                    return;
               


            }

            // super users group not removed - other tenants with support still active
             Logger.Info("There are still tenants with support; {0} OU cannot be removed.", CAT, systemOu);
        }

        /// <summary>
        /// Retrieves the LDAP error code from message.
        /// </summary>
        /// <param name="extendedErrorMessage">The extended error message.</param>
        string RetrieveLDAPErrorCodeFromMessage(string extendedErrorMessage)
        {

            // Returns the text between the first "data" and the next comma, trimmed. For "...
            // DSID-031A12D2, problem 1005, data 52d, v1db1" this gives "52d". If "data" is absent,
            // IndexOf gives -1 and the start becomes 3; if no comma follows, IndexOf gives -1 and
            // Substring throws.
            int startDataErrorIndex = extendedErrorMessage.IndexOf("data") + "data".Length;

            int endDataErrorIndex = extendedErrorMessage.IndexOf(",", startDataErrorIndex);

            return extendedErrorMessage.Substring(startDataErrorIndex, endDataErrorIndex - startDataErrorIndex).Trim();

        }

        /// <summary>
        /// Gets the domain from LDAP URL.
        /// </summary>
        /// <param name="ldapUrl">The LDAP URL.</param>
        string GetDomainFromLdapUrl(string ldapUrl)
        {

            // A null or empty URL gives null, so the UPN ends with "landetro." and nothing after
            // it.
            if (string.IsNullOrEmpty(ldapUrl))
            {
                return null;
            }

            Uri ldapUri = new Uri(ldapUrl);

            /* extract host name portion from uri*/

            return ldapUri.Host;

        }
        #endregion


        #region Callback functions

        /// <summary>
        /// Dummy implementation; used in connection with provisioning database.
        /// </summary>
        class CsCallback : IEventCallback, ISEPDuplexSubscriber
        {
            #region Implementation of IEventCallback

            public void OnAntivirusSettingsChanged(ConfigurationServiceEventArgs<Antivirus> settingsChanges, string tenantName)
            {
            }

            public void OnDevicesChanged(ConfigurationServiceEventArgs<Device> changes, string tenantName)
            {
            }

            public void OnEndPointControlSettingsChanged(ConfigurationServiceEventArgs<EndPointControl> settingsChanges, string tenantName)
            {
            }

            public void OnGroupsChanged(ConfigurationServiceEventArgs<Group> changes, string tenantName)
            {
            }

            public void OnPlatformSettingsChanged(CSPlatform newSettings)
            {
            }

            public void OnPoliciesChanged(ConfigurationServiceEventArgs<Policy> policyChanges, ConfigurationServiceEventArgs<GroupPolicyRelation> relationChanges, string tenantName)
            {
            }

            public void OnPoliciesChangedGrouped(ConfigurationServiceEventArgs<KeyValuePair<string, List<Policy>>> policyChanges, string tenantName)
            {
            }

            public void OnRoleBasedAccessChanged(ConfigurationServiceEventArgs<Role> roleChanges, ConfigurationServiceEventArgs<Permission> permissionChanges, ConfigurationServiceEventArgs<RoleAssignment> roleAssignmentChanges, ConfigurationServiceEventArgs<GroupRoleRelation> relationChanges, string tenantName)
            {
            }

            public void OnSettingsChanged(ConfigurationServiceEventArgs<Settings> settingsChanges, string tenantName)
            {
            }

            public void OnTenantConfigurationInitialized(string tenantName)
            {
            }

            #endregion

            #region Implementation of ISEPDuplexSubscriber

            public string TenantName()
            {
                return null;
            }

            #endregion
        }

        #endregion

        /// <summary>
        /// Gets the tenant object for the specified key
        /// </summary>
        /// <param name="key">The key of the tenant</param>
        public Tenant GetTenantForKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new FaultException<SEPProvisioningException>(new SEPProvisioningException(SEPProvisioningErrorType.InvalidTenantKey));
            }

            using (CrossProcessLockFactory.CreateCrossProcessLock(MutexName))
            {
                try
                {

                    // Handshake keys are compared case-insensitively. If two tenants share a key,
                    // the first one in the list is returned.
                    return ProvisioningData.Tenants.FirstOrDefault(t => key.Equals(t.HandshakeKey, StringComparison.InvariantCultureIgnoreCase));
                }
                catch (Exception ex)
                {
                    Logger.Error("GetTenantForKey: Could not get tenant for key: {0}", CAT, ex.Message);
                    return null;
                }
            }
        }
    }
}
