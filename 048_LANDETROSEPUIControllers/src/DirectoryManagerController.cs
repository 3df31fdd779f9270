using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using LANDETRO.SEP.UI.Helpers;

namespace LANDETRO.SEP.UI.Controllers
{
    public class DirectoryManagerController : AuthorizationController
    {
        /// <summary>
        /// It returns a list of autocomplete model based on partial search
        /// </summary>
        /// <param name="startsWith">partial search string</param>
        /// <returns>List of autocomplete model</returns>
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        public ActionResult SearchUsersAndGroupsForAutoComplete(string startsWith)
        {
            return CallHandlingJsonException(() => Json(new { JSON_OK, Result = DirectoryManagerHelper.SearchAllUsersAndGroupsForAutoComplete(startsWith) }, JsonRequestBehavior.AllowGet));
        }

        /// <summary>
        /// It returns a list of autocomplete model based on partial search
        /// </summary>
        /// <param name="startsWith">partial search string</param>
        /// <returns>List of autocomplete model</returns>
        [OutputCache(VaryByParam = "*", Duration = 0, NoStore = true)]
        public ActionResult SearchUsersForAutoComplete(string startsWith)
        {
            return CallHandlingJsonException(() => Json(new { JSON_OK, Result = DirectoryManagerHelper.SearchAllUsersEmailAutoComplete(startsWith) }, JsonRequestBehavior.AllowGet));
        }
    }
}
