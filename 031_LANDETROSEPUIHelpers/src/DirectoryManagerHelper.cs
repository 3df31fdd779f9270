/*
 * Static helpers that look up groups and users in a remote directory service for the active tenant
 * and turn them into view models for lists and autocomplete. Each lookup gets its client from the
 * singleton accessor with an automatically authenticated user. The searches list groups before
 * users, log any failure to Trace and rethrow it. The name helpers pick the best available name
 * and fall back to the email address, and the autocomplete values encode the entry kind or the
 * email.
 */
using LANDETRO.SEP.Core.DirectoryManagement.Base.Data;
using LANDETRO.SEP.UI.Gateway.Communication;
using LANDETRO.SEP.UI.Models;
using LANDETRO.SEP.UI.Models.Settings.RolesPermissions;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace LANDETRO.SEP.UI.Helpers
{
    public class DirectoryManagerHelper
    {
        #region LOGGING

        /// <summary>
        /// Trace category attached to every message written by LogError and LogInfo.
        /// </summary>
        private const string CATEGORY = "DirectoryManagerHelper";
        #endregion

        /// <summary>
        /// Search in AD for users and groups
        /// </summary>
        /// <returns>List of users and groups dir entries</returns>
        public static List<DirectoryEntryModel> SearchAllUsersAndGroups(string startsWith)
        {
            // A failure in either directory query is logged, then rethrown with its original stack
            // trace, so callers still receive the exception.
            try
            {
                List<DirectoryEntryModel> dirEntryList = new List<DirectoryEntryModel>();

                // search in groups
                RemoteDirectoryManagement.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetAllGroups(startsWith, AuthenticationHelper.ActiveTenant).ForEach(g =>
                    {
                        // Groups are added before any user, so every group comes before the users
                        // in the returned list.
                        dirEntryList.Add(new DirectoryEntryModel
                            {
                                DisplayName = g.DisplayName,
                                Guid = g.ObjectGuid,
                                EntryType = DirectoryEntryType.Group
                            });
                    });

                // search in users
                RemoteDirectoryManagement.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetAllUsers(startsWith, AuthenticationHelper.ActiveTenant).ForEach(u =>
                    {
                        // This name is always FirstName, a space and LastName, not the
                        // GetUserDisplayName choice, so a user with neither name gets a single
                        // space.
                        dirEntryList.Add(new DirectoryEntryModel
                        {
                            DisplayName = u.FirstName + " " + u.LastName,
                            Guid = u.ObjectGuid,
                            EntryType = DirectoryEntryType.User
                        });
                    });
                return dirEntryList;
            }
            catch (Exception ex)
            {
                LogError("Failed searching in groups and users", ex);
                throw;
            }
        }

        public static List<AutoCompleteModel> SearchAllUsersAndGroupsForAutoComplete(string startsWith)
        {
            try
            {
                var dirEntryList = new List<AutoCompleteModel>();

                // search in groups
                RemoteDirectoryManagement.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetAllGroups(startsWith, AuthenticationHelper.ActiveTenant).ForEach(g =>
                {
                    // The label leaves out the email because includeEmailAddress is false, and the
                    // G_ prefix on the GUID lets callers tell group values from user values.
                    dirEntryList.Add(new AutoCompleteModel
                    {
                        label = DirectoryManagerHelper.GetGroupDisplayName(g, false),
                        value = "G_" + g.ObjectGuid
                    });
                });

                // search in users
                RemoteDirectoryManagement.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetAllUsers(startsWith, AuthenticationHelper.ActiveTenant).ForEach(u =>
                {
                    // Users get a U_ prefix to match the G_ prefix used for groups.
                    dirEntryList.Add(new AutoCompleteModel
                    {
                        label = DirectoryManagerHelper.GetUserDisplayName(u),
                        value = "U_" + u.ObjectGuid
                    });
                });

                return dirEntryList;
            }
            catch (Exception ex)
            {
                LogError("Failed searching in groups and users", ex);
                throw;
            }
        }

        /// <summary>
        /// Search in AD for users
        /// </summary>
        /// <returns>List of users dir entries</returns>
        public static List<AutoCompleteModel> SearchAllUsersEmailAutoComplete(string startsWith)
        {
            try
            {
                var dirEntryList = new List<AutoCompleteModel>();

                // search in users
                var users = RemoteDirectoryManagement.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetAllUsers(startsWith, AuthenticationHelper.ActiveTenant);
                // This variable is shared across iterations and overwritten for each user that has
                // an email.
                string displayName = "";
                users.ForEach(u =>
                {
                    // Users without an email address are left out entirely.
                    if (!string.IsNullOrWhiteSpace(u.EmailAddress))
                    {
                        displayName = GetUserDisplayName(u);
                        // If the chosen name is the email itself, as when GetUserDisplayName falls
                        // back to it, the label shows the address once, otherwise it reads "Name
                        // (email)". The value joins the GUID, email and name with pipes.
                        dirEntryList.Add(new AutoCompleteModel
                        {
                            label = displayName.Equals(u.EmailAddress) ? u.EmailAddress : String.Format("{0} ({1})", displayName, u.EmailAddress),
                            value = u.ObjectGuid + "|" + u.EmailAddress + "|" + displayName
                        });
                    }
                });
                return dirEntryList;
            }
            catch (Exception ex)
            {
                LogError("Failed searching users", ex);
                throw;
            }
        }

        /// <summary>
        /// Fetches one group by GUID in the active tenant and returns its name without the email.
        /// </summary>
        public static string GetDisplayNameForGroup(string guid)
        {
            var grp = RemoteDirectoryManagement.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetGroup(guid, AuthenticationHelper.ActiveTenant);
            return GetGroupDisplayName(grp);
        }

        public static string GetDisplayNameForUser(string guid)
        {
            // Uses the same authenticated singleton client and active tenant as the searches.
            var usr = RemoteDirectoryManagement.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetUser(guid, AuthenticationHelper.ActiveTenant);
            return GetUserDisplayName(usr);
        }

        /// <summary>
        /// Tries DisplayName, then FirstName and LastName joined by a space, then Username. For
        /// example, a blank DisplayName with FirstName "Ann" and a blank LastName gives "Ann " with
        /// a trailing space.
        /// </summary>
        public static string GetUserDisplayName(User usr)
        {
            // When all four name fields are blank, the email address is returned at once.
            if (string.IsNullOrWhiteSpace(usr.Username)
                && string.IsNullOrWhiteSpace(usr.DisplayName)
                && string.IsNullOrWhiteSpace(usr.FirstName)
                && string.IsNullOrWhiteSpace(usr.LastName))
            {
                return usr.EmailAddress;
            }
            string name = "";
            // Display name is preferred.
            if (!string.IsNullOrWhiteSpace(usr.DisplayName))
            {
                name = usr.DisplayName;
            }
            else if (!string.IsNullOrWhiteSpace(usr.FirstName) || !string.IsNullOrWhiteSpace(usr.LastName))
            {
                name = usr.FirstName + " " + usr.LastName;
            }
            else if (!string.IsNullOrWhiteSpace(usr.Username))
            {
                name = usr.Username;
            }
            if (string.IsNullOrWhiteSpace(name))
                return usr.EmailAddress;
            return name;


        }

        /// <summary>
        /// Prefers DisplayName over Name and returns the email when both are blank. With
        /// includeEmailAddress, the email is appended in parentheses with no space, as in
        /// "Sales(email)".
        /// </summary>
        private static string GetGroupDisplayName(Group grp, bool includeEmailAddress = false)
        {
            if (string.IsNullOrWhiteSpace(grp.DisplayName) && string.IsNullOrWhiteSpace(grp.Name))
            {
                return grp.EmailAddress;
            }
            if (string.IsNullOrWhiteSpace(grp.DisplayName))
            {
                if (includeEmailAddress)
                    return String.Format("{0}({1})", grp.Name, grp.EmailAddress);
                return grp.Name;
            }
            if (includeEmailAddress)
                return String.Format("{0}({1})", grp.DisplayName, grp.EmailAddress);
            return grp.DisplayName;
        }

        #region private ovverides

        /// <summary>
        /// Writes the message to Trace under CATEGORY, adding the exception's full text when one is
        /// passed.
        /// </summary>
        private static void LogError(string msg, Exception ex = null)
        {
            if (ex == null)
                Trace.WriteLine(String.Format("ERROR: {0}", msg), CATEGORY);
            else
                Trace.WriteLine(String.Format("ERROR: {0} - {1}", msg, ex), CATEGORY);
        }

        private static void LogInfo(string msg)
        {
            Trace.WriteLine(String.Format("Info: {0}", msg), CATEGORY);
        }

        #endregion
    }
}
