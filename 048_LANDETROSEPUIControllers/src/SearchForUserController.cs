using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Helpers.Exceptions;
using LANDETRO.SEP.UI.Models;
using LANDETRO.SEP.UI.Models.Group.Policies;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;

namespace LANDETRO.SEP.UI.Controllers
{
    public class SearchForUserController : AuthorizationController
    {
        private const string CAT = "SearchForUserController";

        /// <summary>
        /// Method called when searching for user/group names from a pattern parameter
        /// </summary>
        /// <param name="groupGuid">
        /// Guid of group - Needed when remoting to child
        /// </param>
        /// <param name="pattern">
        /// Search pattern containing the username or group name   
        /// </param>
        /// <returns>
        /// Returns a Json object with a list of UserModel containing information about the matches
        /// </returns>
        [ALRADEXAuthorize(UIPermissionType.ModifyPolicySettings)]
        public ActionResult SearchUser(string groupGuid, string pattern)
        {
            return this.CallHandlingJsonException(() =>
            {
                if (!PermissionsHelper.IsUserAllowedToModifyPolicySettings(groupGuid))
                {
                    return Json(new
                    {
                        result = JSON_FAILED,
                        msg = JSON_ACCESS_DENIED
                    }, JsonRequestBehavior.AllowGet); 
                } 

                if (string.IsNullOrWhiteSpace(pattern))
                {
                    var msg = StringProvider.GetString($"{CAT}_{nameof(this.SearchUser)}");
                    return Json(new
                    {
                        result = JSON_FAILED,
                        msg = msg
                    }, JsonRequestBehavior.AllowGet); 
                }

                return Json(new
                {
                    result = JSON_OK,
                    users = SearchForUserHelper.SearchForUser(pattern)
                }, JsonRequestBehavior.AllowGet);
            });
        }
    }
}
