/*
 * Upgrade setup page: Index lists tenant names from UpgradeHelper, ValidateDbConnection checks one
 * connection setting against the others, and PersistSettings stores the whole array. After storing
 * it, PersistSettings writes the endpoint control database setup through the request and response.
 */
using System;
using System.Web.Mvc;
using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Models.Upgrade;

namespace LANDETRO.SEP.UI.Controllers
{
    public class UpgradeController : AuthorizationController
    {
        public ActionResult Index()
        {
            return View(new UpgradeModel(UpgradeHelper.GetTenantNames()));
        }

        [HttpPost]
        public ActionResult ValidateDbConnection(UpgradeSetting currentSetting, UpgradeSetting[] otherSettings)
        {
            return CallHandlingJsonException(() =>
                Json(UpgradeHelper.ValidateDbConnectionString(currentSetting, otherSettings))
            );
        }

        [HttpPost]
        public ActionResult PersistSettings(UpgradeSetting[] upgradeSettings)
        {
            return CallHandlingJsonException(() =>
            {
                try
                {
                    // Every setting is checked before anything is stored, so one blank connection
                    // string stops the whole batch. Any exception, including a null array, gives
                    // JSON_FAILED with a localized message.
                    foreach (UpgradeSetting setting in upgradeSettings)
                    {
                        if (String.IsNullOrWhiteSpace(setting.EndPointConnectionString))
                        {
                            throw new Exception("Connection string not provided");
                        }
                    }

                    UpgradeHelper.PersistSettings(upgradeSettings);
                    EndPointControlHelper.PersistEndPointControlDatabaseSetupInfo(Request, Response);

                    return Json(new { Result = JSON_OK });
                }
                catch (Exception)
                {
                    return Json(new { Result = JSON_FAILED, ResultMessage = new Models.LocalizableModel().GetString("UpgradeModel_FailedSettingUpDb") });
                }
            });
        }
    }
}
