/*
 * Declares the WCF service contract for directory queries and authentication, together with the
 * error codes 1000 to 1015 for directory management failures. Most lookups take an object GUID or
 * a name plus a tenant name and return the serializable User, Group and LANDETROEntry contracts,
 * or a bool for membership and role checks. Every operation declares DirectoryManagementException
 * as a fault contract, so failures can reach clients as typed faults. The contract also extends
 * IDisposable, so every implementation must provide Dispose.
 */
using System.Collections.Generic;
using System.ServiceModel;
using LANDETRO.Common.DirectoryElements;
using LANDETRO.SEP.Core.DirectoryManagement.Base.Data;
using System;

namespace LANDETRO.SEP.Core.DirectoryManagement.Base
{
    /// <summary>
    /// Values start at 1000, apart from Empty at 0, which is the default of an unset field of this
    /// type.
    /// </summary>
    [Serializable]
    public enum DirectoryManagementError
    {
        Empty = 0,
        Unknown = 1000,
        FailedToRetrieve = 1001,
        PasswordMustBeChanged = 1002,
        PasswordExpired = 1003,
        UserLockedOut = 1004,
        IncorrectUsernameOrPassword = 1005,
        ADFailedToAuthenticateLocked = 1006,
        ADFailedToAuthenticateMismatch = 1007,
        ADFailedToGetUser = 1008,
        ADFailedToInit = 1009,
        ADMustChangePasswordAtNextLogon = 1010,
        ADPasswordExpired = 1011,
        LoginInvalidCredentials = 1012,
        LoginUserCantChangePassword = 1013,
        LoginUserInvalidUsername = 1014,
        LoginUserIsLockedOut = 1015,
    }

    [ServiceContract]
    public interface IDirectoryManagement : IDisposable
    {
        /// <summary>
        /// Explicit Name values fix the wire operation names, so renaming a C# method does not
        /// change what clients call.
        /// </summary>
        [OperationContract(Name = "GetDomainAdminGroupName")]
        [FaultContract(typeof(DirectoryManagementException))]
        string GetDomainAdminGroupName();

        [OperationContract(Name = "GetAllSuperUsers")]
        [FaultContract(typeof(DirectoryManagementException))]
        List<User> GetAllSuperUsers(string tenantName);

        [OperationContract(Name = "GetUser")]
        [FaultContract(typeof(DirectoryManagementException))]
        User GetUser(string userGuid, string tenantName);

        [OperationContract(Name = "GetPerson")]
        [FaultContract(typeof(DirectoryManagementException))]
        Person GetPerson(string name, string tenantName);

        [OperationContract(Name = "GetGroup")]
        [FaultContract(typeof(DirectoryManagementException))]
        Group GetGroup(string groupGuid, string tenantName);

        [OperationContract(Name = "GetAllUsers")]
        [FaultContract(typeof(DirectoryManagementException))]
        List<User> GetAllUsers(string startsWith, string tenantName);

        [OperationContract(Name = "GetAllGroups")]
        [FaultContract(typeof(DirectoryManagementException))]
        List<Group> GetAllGroups(string startsWith, string tenantName);

        [OperationContract(Name = "GetAllGroupsForUser")]
        [FaultContract(typeof(DirectoryManagementException))]
        List<Group> GetAllGroupsForUser(string userGuid, string tenantName);

        [OperationContract(Name = "GetAllUsersInGroup")]
        [FaultContract(typeof(DirectoryManagementException))]
        List<User> GetAllUsersInGroup(string groupGuid, string tenantName);

        /// <summary>
        /// The list can mix User and Group instances; the KnownType attributes on LANDETROEntry let
        /// both serialize through this base-typed list.
        /// </summary>
        [OperationContract(Name = "GetAllItemsInGroup")]
        [FaultContract(typeof(DirectoryManagementException))]
        List<LANDETROEntry> GetAllItemsInGroup(string groupGuid, string tenantName);

        [OperationContract(Name = "IsAdministrator")]
        [FaultContract(typeof(DirectoryManagementException))]
        bool IsAdministrator(string userGuid, string tenantName);

        [OperationContract(Name = "IsSuperUser")]
        [FaultContract(typeof(DirectoryManagementException))]
        bool IsSuperUser(string userGuid, string tenantName);

        [OperationContract(Name = "IsUserInGroup")]
        [FaultContract(typeof(DirectoryManagementException))]
        bool IsUserInGroup(string userGuid, string groupName, string tenantName);

        /// <summary>
        /// Unlike most operations, this one and the two domain name lookups take no tenant name.
        /// </summary>
        [OperationContract(Name = "IsUserDomainAdmin")]
        [FaultContract(typeof(DirectoryManagementException))]
        bool IsUserDomainAdmin(string userGuid);

        [OperationContract(Name = "Authenticate")]
        [FaultContract(typeof(DirectoryManagementException))]
        void Authenticate(string user, string password, string tenantName);

        [OperationContract(Name = "GetDomainBiosName")]
        [FaultContract(typeof(DirectoryManagementException))]
        string GetDomainBiosName(string domainName);

        /// <summary>
        /// Each GroupUserModel carries its own IsGroup flag and TenantName alongside the separate
        /// tenantName argument.
        /// </summary>
        [OperationContract(Name = "DoesUserExistsInGroups")]
        [FaultContract(typeof(DirectoryManagementException))]
        bool DoesUserExistsInGroups(string username,List<GroupUserModel> groups, string tenantName);
    }
}
