/*
 * Answers sign-in and role questions for the tenant given to the constructor by calling the
 * directory-management service through a forms-authenticated SEPClient. Each method opens its own
 * client inside a using block, makes one remote call and disposes the client, so no connection is
 * shared between calls. The three role checks log any failure and return false. Authenticate and
 * ResolveUser log failures and rethrow them, and Authenticate first turns directory-management
 * errors into SEPWCFException through Convert.
 */
using System;
using LANDETRO.Common.WCF.Base;
using LANDETRO.Common.DirectoryElements;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.WCF.Base.Elements;
using System.ServiceModel;

namespace LANDETRO.SEP.WCF.Authentication
{
    public class FormsAuthentication : LANDETRO.SEP.Base.ISEPAuthentication, IDirectoryAuthentication
    {
        #region Fields

        /// <summary>
        /// Log category passed to every Logger call in this class.
        /// </summary>
        static string Category = "ADAuthentication";

        /// <summary>
        /// Fixed for the life of the instance, since only the constructor writes it; sent with
        /// every remote call except the domain-administrator check.
        /// </summary>
        private string tenantName = string.Empty;

        #endregion

        #region Properties

        public string TenantName
        {
            get { return tenantName; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The argument replaces the string.Empty initializer even when it is null, and it is not
        /// checked here.
        /// </summary>
        public FormsAuthentication(string tenantName)
        {
            this.tenantName = tenantName;
        }

        #endregion

        #region Methods

        public bool IsAdministrator(string userGuid)
        {
            // Starting at false means that a failed call reads the same as a negative answer.
            bool isAdmin = false;
            try
            {
                using (LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.DirectoryManagement.Base.IDirectoryManagement, LANDETRO.SEP.WCF.Client.SEPFormsInspector> client = new LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.DirectoryManagement.Base.IDirectoryManagement, LANDETRO.SEP.WCF.Client.SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.Forms))
                {
                    isAdmin = client.Client.IsAdministrator(userGuid, tenantName);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the caller only sees false.
                Logger.Error("IsAdministrator: Failed with [{0}]", Category, ex.ToString());

            }
            return isAdmin;
        }

        public bool IsDomainAdministrator(string userGuid)
        {
            bool isDomainAdmin = false;
            try
            {
                using (LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.DirectoryManagement.Base.IDirectoryManagement, LANDETRO.SEP.WCF.Client.SEPFormsInspector> client = new LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.DirectoryManagement.Base.IDirectoryManagement, LANDETRO.SEP.WCF.Client.SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.Forms))
                {
                    // Unlike IsAdministrator and IsSuperUser, this call sends only the user GUID
                    // and no tenant name.
                    isDomainAdmin = client.Client.IsUserDomainAdmin(userGuid);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("IsDomainAdministrator: Failed with [{0}]", Category, ex.ToString());

            }
            return isDomainAdmin;
        }

        public bool IsSuperUser(string userGuid)
        {
            bool isSuperUser = false;
            try
            {
                using (LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.DirectoryManagement.Base.IDirectoryManagement, LANDETRO.SEP.WCF.Client.SEPFormsInspector> client = new LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.DirectoryManagement.Base.IDirectoryManagement, LANDETRO.SEP.WCF.Client.SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.Forms))
                {
                    isSuperUser = client.Client.IsSuperUser(userGuid, tenantName);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("IsSuperUser: Failed with [{0}]", Category, ex.ToString());

            }
            return isSuperUser;
        }

        /// <summary>
        /// Returns nothing on success; a rejected login is reported only by an exception.
        /// </summary>
        public void Authenticate(string username, string password)
        {
            try
            {
                using (LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.DirectoryManagement.Base.IDirectoryManagement, LANDETRO.SEP.WCF.Client.SEPFormsInspector> client = new LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.DirectoryManagement.Base.IDirectoryManagement, LANDETRO.SEP.WCF.Client.SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.Forms))
                {
                    client.Client.Authenticate(username, password, tenantName);
                }
            }
            catch (FaultException<LANDETRO.SEP.Core.DirectoryManagement.Base.DirectoryManagementException> fex)
            {
                // Unwraps the fault's Detail so that Convert sees the service's
                // DirectoryManagementException and not the WCF envelope.
                Logger.Error("Authenticate: Failed with fault exception [{0}]", Category, fex.ToString());

                throw Convert(fex.Detail);
            }
            catch (LANDETRO.SEP.Core.DirectoryManagement.Base.DirectoryManagementException dmex)
            {
                Logger.Error("Authenticate: Failed with [{0}]", Category, dmex.ToString());

                // Same translation for a DirectoryManagementException that arrives without a fault
                // wrapper.
                throw Convert(dmex);
            }
            catch (Exception ex)
            {
                // Catch-all must stay after the two specific catches; anything else is rethrown
                // unchanged with its original stack trace.
                Logger.Error("Authenticate: Failed with [{0}]", Category, ex.ToString());

                throw;
            }
        }

        public Person ResolveUser(string name)
        {
            Person p = null;

            Logger.Info("ResolveUser: name: {0}", Category, name);

            try
            {
                using (LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.DirectoryManagement.Base.IDirectoryManagement, LANDETRO.SEP.WCF.Client.SEPFormsInspector> client = new LANDETRO.SEP.WCF.Client.SEPClient<LANDETRO.SEP.Core.DirectoryManagement.Base.IDirectoryManagement, LANDETRO.SEP.WCF.Client.SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.Forms))
                {
                    // The result may be null, which is passed through to the caller and recorded
                    // by the log line below.
                    p = client.Client.GetPerson(name, tenantName);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("ResolveUser: Failed with [{0}]", Category, ex.ToString());
                throw;
            }

            Logger.Info("ResolveUser: name {0} returning null? {1}", Category, name, p == null);

            return p;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Maps the exception's event-log ID to a DirectoryManagementError by parsing its string
        /// form, then to an SEPWCFErrorType. For example, LoginUserIsLockedOut becomes
        /// LoginNotAuthorized and LoginUserInvalidUsername becomes NotFound; any other value stays
        /// Unknown. The original exception is kept inside the result.
        /// </summary>
        private SEPWCFException Convert(LANDETRO.SEP.Core.DirectoryManagement.Base.DirectoryManagementException dmex)
        {
            LANDETRO.SEP.Core.DirectoryManagement.Base.DirectoryManagementError dmErr = LANDETRO.SEP.Core.DirectoryManagement.Base.DirectoryManagementError.Unknown;
            SEPWCFErrorType dmWCFError = SEPWCFErrorType.Unknown;

            // TryParse writes its out value even when it fails, so the earlier Unknown assignment
            // does not survive a failed parse; either way, a value not listed in the switch leaves
            // the WCF error as Unknown.
            Enum.TryParse<LANDETRO.SEP.Core.DirectoryManagement.Base.DirectoryManagementError>(dmex.GetMessageEventLogID().ToString(), out dmErr);
            switch (dmErr)
            {
                case LANDETRO.SEP.Core.DirectoryManagement.Base.DirectoryManagementError.LoginInvalidCredentials:
                    dmWCFError = SEPWCFErrorType.LoginInvalidCredentials;
                    break;
                case LANDETRO.SEP.Core.DirectoryManagement.Base.DirectoryManagementError.LoginUserIsLockedOut:
                    dmWCFError = SEPWCFErrorType.LoginNotAuthorized;
                    break;
                case LANDETRO.SEP.Core.DirectoryManagement.Base.DirectoryManagementError.LoginUserInvalidUsername:
                    dmWCFError = SEPWCFErrorType.NotFound;
                    break;
                case LANDETRO.SEP.Core.DirectoryManagement.Base.DirectoryManagementError.LoginUserCantChangePassword:
                    dmWCFError = SEPWCFErrorType.LoginUserCantChangePassword;
                    break;
            }


            // Returned rather than thrown, so the catch blocks in Authenticate do the throwing.
            return new SEPWCFException(dmWCFError, dmex);
        }

        #endregion
    }
}
