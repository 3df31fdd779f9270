/*
 * Drives the first-time setup wizard. It shows the setup page and manages the local database,
 * checks internet and proxy connectivity, looks up domain groups and validates connection strings.
 * PersistSettings commits the wizard in a fixed order: local database if embedded, then the
 * tenant, then the settings, then registration. If any step after the tenant is added fails, it
 * rolls back by deleting the tenant. Most actions accept POST only, and their Json calls keep the
 * default that refuses GET. The local database actions that allow GET pass AllowGet.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;

using LANDETRO.SEP.UI.Controllers;
using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Models;
using LANDETRO.SEP.UI.Models.PostInstall;
using LANDETRO.SEP.UI.Localization;
using LANDETRO.SEP.UI.Models.Settings.RolesPermissions;
using LANDETRO.SEP.UI.Helpers.Exceptions;

namespace LANDETRO.SEP.UI.Controllers
{
    public class PostInstallController : AuthorizationController
    {
        public ActionResult Index()
        {
           // The page model is built from the name that PostInstallHelper.GetDomainBiosName
           // returns.
           return View(new PostInstallModel(PostInstallHelper.GetDomainBiosName()));
        }

        public ActionResult SetupLocalDb()
        {
            return CallHandlingJsonException(() =>
            {
                return Json(new
                {
                    result = PostInstallHelper.SetupLocalDb()
                }, "application/json", JsonRequestBehavior.AllowGet);
            });
        }

        [HttpPost]
        public ActionResult DeleteLocalDb()
        {
            return CallHandlingJsonException(() =>
            {
                return Json(new
                {
                    result = PostInstallHelper.DeleteLocalDb()
                }, "application/json", JsonRequestBehavior.AllowGet);
            });
        }

        public ActionResult RestartLocalDb()
        {
            return CallHandlingJsonException(() =>
            {
                return Json(new
                {
                    result = PostInstallHelper.RestartLocalDb()
                }, "application/json", JsonRequestBehavior.AllowGet);
            });
        }

        [HttpPost]

        public ActionResult PersistSettings(PostInstallSettings postInstallSettings)
        {
            return CallHandlingJsonException(() =>
            {
                try
                {                    
                    if (postInstallSettings.IsEmbedded)
                    {
                        // A failed local database setup returns before any tenant is added, so
                        // nothing needs rolling back.
                        if (!PostInstallHelper.SetupLocalDb())
                        {
                            return Json(new { status = JSON_FAILED, reason = new LocalizableModel().GetString("PostInstallModel_FailedSetupLocalDB") });
                        }
                    }

                    // The tenant is added before the settings are stored and before registration,
                    // so the catch below can remove it if either of those steps throws.
                    PostInstallHelper.AddTenant(postInstallSettings.CompanyName);

                    PostInstallHelper.PersistSettings(postInstallSettings);

                    // The account credentials, company name and proxy settings from the form are
                    // all passed to RegisterWithUnicorn.
                    PostInstallHelper.RegisterWithUnicorn(postInstallSettings.LandetroAccountUsername, postInstallSettings.LandetroAccountPassword, postInstallSettings.CompanyName, postInstallSettings.PostInstallProxySettings);

                    return Json(new { status = JSON_OK });
                }
                catch (Exception ex)
                {
                    try
                    {
                        //return back to initial state on exception throw
                        PostInstallHelper.DeleteTenant(postInstallSettings.CompanyName, true);
                    }
                    catch (Exception) // exception maybe thrown in the case where DeleteTenant is called but no tenant is added.
                    {
                    }

                    // The exception message is placed into the localized failure text through
                    // String.Format.
                    return Json(new { status = JSON_FAILED, reason = String.Format(new LocalizableModel().GetString("PostInstallModel_FailedPersistSettings"), ex.Message) });
                }
            });
        }
       
        [HttpPost]

        public ActionResult GetDomainAdminGroupName()
        {
            return CallHandlingJsonException(() =>
            {
                return Json(new { status = JSON_OK, domainAdminGroup = PostInstallHelper.GetDomainAdminGroupName() });

            });
        }

        [HttpPost]

        public ActionResult GetAllGroupsForUser()
        {
            return CallHandlingJsonException(() =>
            {
                // Groups are looked up for the logged-in user's Guid.
                var ldapGroups = PostInstallHelper.GetAllGroupsForUser(AuthenticationHelper.LoggedInGuid);
                    
                List<AutoCompleteModel> res = new List<AutoCompleteModel>();

                foreach (var desEntry in ldapGroups)
                {
                    // Each group becomes an autocomplete entry. The label is the display name, the
                    // value is the Guid, and the SID is carried along. No groups gives an empty
                    // list.
                    res.Add(new AutoCompleteModel() { label = desEntry.DisplayName, value = desEntry.Guid, SID = desEntry.SID });
                }

                return Json(new { status = JSON_OK, groups = res });
            });
        }

        [HttpPost]

        public ActionResult ConnectToUnicorn(string username, string security, PostInstallSettings.ProxySettings proxySettings)
        {
            return CallHandlingJsonException(() =>
            {
                // A false result from the helper gives JSON_FAILED with the fixed reason "Failed".
                return !PostInstallHelper.ConnectToUnicorn(username, security, proxySettings) ? 
                    Json(new { status = JSON_FAILED, reason = "Failed" }) : Json(new { status = JSON_OK });
            });
        }

        [HttpPost]

        public ActionResult CheckInternetConnectivityWithProxy(PostInstallSettings.ProxySettings proxySettings)
        {
            return CallHandlingJsonException(() =>
            {
                return !PostInstallHelper.CheckInternetConnection(proxySettings) ? 
                    Json(new { status = JSON_FAILED, reason = "Failed" }) : Json(new { status = JSON_OK });
            });
        }

        [HttpPost]
        public ActionResult CheckInternetConnectivity()
        {
            return CallHandlingJsonException(() =>
            {
                // Passes null proxy settings, unlike CheckInternetConnectivityWithProxy.
                return !PostInstallHelper.CheckInternetConnection(null) ?
                    Json(new { status = JSON_FAILED, reason = "Failed" }) : Json(new { status = JSON_OK });
            });
        }

        [HttpPost]

        public ActionResult CheckPostInstallRequirements(bool skipTenantCheck)
        {
            return CallHandlingJsonException(() =>
            {
                //check for internet connection
                bool netConStatus = PostInstallHelper.CheckInternetConnection(null);

                //check for existing tenant
                bool tenantStatus = PostInstallHelper.GetTenantNames().Length == 0;

                if (skipTenantCheck)
                {
                    tenantStatus = true;
                }
            
                // On failure both flags are returned so the client can tell which check failed.
                // For example, with internet available, one existing tenant and skipTenantCheck
                // false, the result is JSON_FAILED with validTenant false and
                // validInternetConnection true.
                return netConStatus && tenantStatus ? Json(new { status = JSON_OK }) : 
                    Json(new { status = JSON_FAILED, validTenant = tenantStatus, validInternetConnection = netConStatus});

            });
        }

        [HttpPost]

        public ActionResult ValidateDbConnection(PostInstallSettings.DatabaseSettings.PostInstallDb currentConString, PostInstallSettings.DatabaseSettings.PostInstallDb[] otherConStrings)
        {
            return CallHandlingJsonException(() =>
            {
                // The helper's result is serialized as it is, without the status wrapper used by
                // the other actions.
                return Json(PostInstallHelper.ValidateDbConnectionString(currentConString, otherConStrings));
            });
        }
    }
}
