/*
 * Gives the gateway directory lookups: administrator and super-user checks, group membership, and
 * listing or fetching users and groups within a tenant. Every public query follows the same
 * two-step path. First it checks the static mock object, and if the matching delegate is set, it
 * returns that delegate's value and ignores all arguments. Otherwise it calls the
 * IDirectoryManagement service through SingletonManagement.RemoteFuncCall, passing the stored
 * authentication callback and the Forms mode. Each request opens its own SEPClient and disposes it
 * right after, so instances hold no connection state beyond the callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.DirectoryManagement.Base;
using LANDETRO.SEP.Core.DirectoryManagement.Base.Data;
using LANDETRO.SEP.WCF.Client;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
	/// <summary>
	/// to help with testing, a static instance is set with 
	/// some mocked up input
	/// </summary>
	public class MockRemoteDirectoryManagement
    {
        public Func<bool> MockIsUserAdministrator;
        public Func<bool> MockDoesUserExistsInGroups;
        public Func<bool> MockIsUserSuperUser;
        public Func<List<Group>> MockGetAllGroups;
        public Func<List<User>> MockGetAllUsers;
        public Func<Group> MockGetGroup;
        public Func<User> MockGetUser;

        public MockRemoteDirectoryManagement()
        {
            // The three permission checks default to true, so tests pass authorization unless they
            // override these.
            MockDoesUserExistsInGroups = () => true;
            MockIsUserAdministrator = () => true;
            MockIsUserSuperUser = () => true;
            MockGetAllGroups = () => new List<Group>();
            MockGetAllUsers = () => new List<User>();
            // Single-item lookups return new, empty Group and User objects rather than null.
            MockGetGroup = () => new Group();
            MockGetUser = () => new User();
        }
    }
    
    public class RemoteDirectoryManagement : IDisposable
    {
        private const string Instance = "Instance_DM";
        private const string RemoteObj = "DMRemote";

        /// <summary>
        /// Shared by all instances. A test sets it through SetupMocksForUnitTests before exercising
        /// the class.
        /// </summary>
        private static MockRemoteDirectoryManagement _mockObj;
        /// <summary>
        /// Passed on each remote call to SingletonManagement, together with the Forms
        /// authentication mode.
        /// </summary>
        private readonly Func<bool> AuthenticateCallback;

        /// <summary>
        /// Call this method before calling any other methods on this class. 
        /// This is used by the unit tests.  They are always run prior to 
        /// execution of any methods
        /// </summary>
        internal static void SetupMocksForUnitTests(MockRemoteDirectoryManagement mockObj)
        {
            _mockObj = mockObj;
        }

        public RemoteDirectoryManagement(Func<bool> authenticateCallback)
        {
            AuthenticateCallback = authenticateCallback;
        }

        /// <summary>
        /// There is nothing to release here, because every client is created and disposed within
        /// its own method call.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        /// <summary>
        /// Points WCF client settings at the web application's Settings folder when a request
        /// context exists, then returns a new instance.
        /// </summary>
        public static RemoteDirectoryManagement Singleton(Func<bool> authenticateCallback)
        {
            if (HttpContext.Current != null && HttpContext.Current.Request.PhysicalApplicationPath != null)
            {
                WCFEnvironment.ClientSettingsPath = Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, "Settings");
            }

            return new RemoteDirectoryManagement(authenticateCallback);
        }

        public bool IsUserAdministrator(string objectGuid, string tenantName)
        {
            // The mock value is returned whatever objectGuid and tenantName are, so tests cannot
            // vary it per user.
            if (_mockObj != null && _mockObj.MockIsUserAdministrator != null)
                return _mockObj.MockIsUserAdministrator();
            
            return SingletonManagement.RemoteFuncCall(() =>
            {
                // Inside the lambda so that RemoteFuncCall controls when the client is created,
                // and can retry it after authentication.
                using (var remoteDM = new SEPClient<IDirectoryManagement, SEPReauthFormsInspector>(Authentication.Forms))
                    return remoteDM.Client.IsAdministrator(objectGuid, tenantName);
            }, AuthenticateCallback, (int)Authentication.Forms);
        }

        public bool DoesUserExistsInGroups(string username, List<GroupUserModel> groups, string tenantName)
        {
            // Ignores username and groups. With the default mock this returns true for any input.
            if (_mockObj != null && _mockObj.MockDoesUserExistsInGroups != null)
                return _mockObj.MockDoesUserExistsInGroups();

            return SingletonManagement.RemoteFuncCall(() =>
            {
                // The groups list is passed to the service as given; nothing here checks it for
                // null or empty.
                using (var remoteDM = new SEPClient<IDirectoryManagement, SEPReauthFormsInspector>(Authentication.Forms))
                    return remoteDM.Client.DoesUserExistsInGroups(username, groups, tenantName);
            }, AuthenticateCallback, (int)Authentication.Forms);
        }

        public bool IsUserSuperUser(string objectGuid, string tenantName)
        {
            if (_mockObj != null && _mockObj.MockIsUserSuperUser != null)
                return _mockObj.MockIsUserSuperUser();

            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var remoteDM = new SEPClient<IDirectoryManagement, SEPReauthFormsInspector>(Authentication.Forms))
                    return remoteDM.Client.IsSuperUser(objectGuid, tenantName);
            }, AuthenticateCallback, (int)Authentication.Forms);
        }

        public List<Group> GetAllGroups(string startsWith, string tenantName)
        {
            // The startsWith filter only matters on the remote path; the mock returns its list
            // unfiltered.
            if (_mockObj != null && _mockObj.MockGetAllGroups != null)
                return _mockObj.MockGetAllGroups();

            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var remoteDM = new SEPClient<IDirectoryManagement, SEPReauthFormsInspector>(Authentication.Forms))
                    return remoteDM.Client.GetAllGroups(startsWith, tenantName);
            }, AuthenticateCallback, (int)Authentication.Forms);
        }

        public List<User> GetAllUsers(string startsWith, string tenantName)
        {
            if (_mockObj != null && _mockObj.MockGetAllUsers != null)
                return _mockObj.MockGetAllUsers();

            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var remoteDM = new SEPClient<IDirectoryManagement, SEPReauthFormsInspector>(Authentication.Forms))
                    return remoteDM.Client.GetAllUsers(startsWith, tenantName);
            }, AuthenticateCallback, (int)Authentication.Forms);
        }

        public Group GetGroup(string groupGuid, string tenantName)
        {
            // The mock returns its Group for any groupGuid, even one that does not exist.
            if (_mockObj != null && _mockObj.MockGetGroup != null)
                return _mockObj.MockGetGroup();

            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var remoteDM = new SEPClient<IDirectoryManagement, SEPReauthFormsInspector>(Authentication.Forms))
                    return remoteDM.Client.GetGroup(groupGuid, tenantName);
            }, AuthenticateCallback, (int)Authentication.Forms);
        }

        public User GetUser(string userGuid, string tenantName)
        {
            if (_mockObj != null && _mockObj.MockGetUser != null)
                return _mockObj.MockGetUser();

            return SingletonManagement.RemoteFuncCall(() =>
            {
                // Whatever the service returns for an unknown user is passed through unchanged,
                // because no null handling happens here.
                using (var remoteDM = new SEPClient<IDirectoryManagement, SEPReauthFormsInspector>(Authentication.Forms))
                    return remoteDM.Client.GetUser(userGuid, tenantName);
            }, AuthenticateCallback, (int)Authentication.Forms);
        }
    }
}
