using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Helpers.Exceptions;
using System;
using System.Web;
using System.Web.Mvc;

namespace LANDETRO.SEP.UI.Controllers
{
    /// <summary>
    /// One instance per method; it runs in addition to the AuthorizationController checks.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class ALRADEXAuthorizeAttribute : AuthorizeAttribute
    {
        #region Constructors and Properties

        /// <summary>
        ///     Initializes a new instance of the <see cref="ALRADEXAuthorizeAttribute" /> class.
        ///     with permission argument which defines a single permision type
        /// </summary>
        /// <param name="singlePermissionType">UIPermissionType single</param>
        public ALRADEXAuthorizeAttribute(UIPermissionType singlePermissionType)
        {
            // A single permission is wrapped in a one-element array, so the AND loop in
            // AuthorizeCore handles it.
            PermissionList = new UIPermissionType[1] { singlePermissionType };
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ALRADEXAuthorizeAttribute" /> class.
        ///     with list of permission arguments which defines a set of permision types connected by AND
        /// </summary>
        /// <param name="listPermissionType">UIPermissionType[] and</param>
        public ALRADEXAuthorizeAttribute(UIPermissionType[] listPermissionType)
        {
            PermissionList = listPermissionType;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ALRADEXAuthorizeAttribute" /> class.
        ///     with two list of permission arguments, each defining a set of permision types - these will be connected by AND theri interconnected by OR
        ///     at lest ont treu will grant suuces
        /// </summary>
        /// <param name="listPermissionAndType">UIPermissionType[] and</param>
        /// <param name="listPermissionOrType">UIPermissionType[] or</param>
        public ALRADEXAuthorizeAttribute(UIPermissionType[] listPermissionAndType, UIPermissionType[] listPermissionOrType)
        {
            // When both lists are set, AuthorizeCore grants access if PermissionList is fully granted
            // or, failing that, if PermissionOrList grants at least one permission.
            PermissionList = listPermissionAndType;
            PermissionOrList = listPermissionOrType;
        }

        /// <summary>
        ///     Gets or sets list of permission types.
        /// </summary>
        /// <value>UIPermissionTypes</value>
        public UIPermissionType[] PermissionList { get; set; }


        /// <summary>
        ///     Gets or sets list of permission or types.
        /// </summary>
        /// <value>UIPermissionTypes</value>
        public UIPermissionType[] PermissionOrList { get; set; }
        #endregion

        /// <summary>
        /// The function that is run for each call that requires authorziaiton (antother one is in AuthenticationController but no method is allowed to have 2)
        /// </summary>
        /// <param name="httpContext">HttpContextBase</param>
        /// <returns>Bool</returns>
        protected override bool AuthorizeCore(HttpContextBase httpContext)
        {
            if (httpContext == null)
            {
                throw new ArgumentNullException("httpContext");
            }

            bool AndPermitted = PermissionList != null;
            if (PermissionList != null)
            {
                // Every listed permission must be granted; without an OR list the first one missing
                // throws instead of returning false, so MVC's unauthorized result is never used.
                for (int i = 0; i < PermissionList.Length; i++)
                {
                    if (!PermissionsHelper.IsUserAllowedPermissionType(PermissionList[i]))
                    {
                        if (PermissionOrList == null)
                        {
                            throw new Exception("Access to the this control is denied");
                        }
                        AndPermitted = false;
                        break;
                    }
                }
            }
            if (!AndPermitted && PermissionOrList != null)
            {
                // At least one listed permission must be granted. An empty OR list grants none and
                // so throws.
                bool OnePermitted = false;
                for (int i = 0; i < PermissionOrList.Length; i++)
                {
                    if (PermissionsHelper.IsUserAllowedPermissionType(PermissionOrList[i]))
                    {
                        OnePermitted = true;
                        break;
                    }
                }
                if (!OnePermitted)
                {
                    throw new Exception("Access to the this control is denied");
                }
            }
            // With both lists null, any caller is allowed through.
            return true;
        }


    }
}
