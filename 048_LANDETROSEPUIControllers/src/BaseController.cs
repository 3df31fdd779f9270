using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Helpers.Exceptions;
using LANDETRO.SEP.UI.Helpers.WebProfile;
using LANDETRO.SEP.UI.Localization;
using LANDETRO.SEP.UI.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Caching;
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Web.Configuration;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using System.Web.Security;


namespace LANDETRO.SEP.UI.Controllers
{
    /// <summary>
    /// Defined here our controller structure. As this is an abstract class, more specific controllers have been created. 
    /// This way we can share the same implementation for caching and literals in views with different cache strategies for diferent entities. 
    /// </summary>
    public abstract class BaseController : Controller
    {
        private const String CAT = "BaseController";
        protected MemoryCache cache = new MemoryCache("ControllerCache");
        private StringsProvider _strProvider;

        public const string JSON_OK = "OK";
        public const string JSON_FAILED = "FAILED";
        public const string JSON_ACCESS_DENIED = "ACCESS_DENIED";

        protected virtual String cache_name
        {
            get
            {
                return "base";
            }
        }

        public StringsProvider StringProvider
        {
            get
            {
                if (_strProvider == null)
                {
                    _strProvider = new StringsProvider();
                    _strProvider.BeginInit();
                }
                return _strProvider;
            }
        }

        #region Cache management

        protected override void Dispose(Boolean disposing)
        {
            if (cache != null)
            {
                cache.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Remove controllers' cache
        /// </summary>
        protected void InvalidateCache()
        {
            if (cache != null)
            {
                cache.Remove(cache_name);
            }
        }

        /// <summary>
        /// Caches controller results.
        /// </summary>
        /// <param name="ob">Cachable content</param>
        protected void CacheResult(object ob)
        {
            if (cache != null && ob != null)
            {
                cache.Set(cache_name, ob, new CacheItemPolicy()); // never expires
            }
        }
        #endregion

        protected override void OnException(ExceptionContext filterContext)
        {
            filterContext.Controller.TempData["UnhandledException"] = filterContext.Exception;
            this.LogError("UnhandledExceptions()", filterContext.Exception);
            filterContext.ExceptionHandled = true;
            ViewBag.ErrorDetails = filterContext.Exception.Message;

            if (filterContext.HttpContext.Request.Params["jsonresult"] != null || filterContext.HttpContext.Request.QueryString["jsonresult"] != null)
            {
                filterContext.Result = Json(new { error = JSON_FAILED, message = filterContext.Exception.Message }, JsonRequestBehavior.AllowGet);
            }
            else
            {
                filterContext.Result = PartialView("Error");
            }
        }

        public Action ValidateTokenMock { get; set; }

        public Action SignOutMock { get; set; }

        /// <summary>
        /// Handle exceptions to send an error message to client side
        /// </summary>
        /// <param name="ex">exception to handle</param>
        /// <returns>json result with exception handled</returns>
        public ActionResult HandleJSON_UIExceptions(Exception ex)
        {
            // An unauthorized access is really an expected exception, we should not log it as an error,
            // we return the less verbose result
            if (ex is UIInternalException)
            {
                UIInternalException uiException = ex as UIInternalException;
                if (EnumHelper.SEPUIErrorIsUnauthorized(uiException.ErrorID))
                {
                    return Json(new
                    {
                        error = JSON_FAILED,
                        message = JSON_ACCESS_DENIED,
                    },
                    JsonRequestBehavior.AllowGet);
                }

                return Json(new
                {
                    error = JSON_FAILED,
                    message = uiException.GetLocalizedException()
                },
                JsonRequestBehavior.AllowGet);
            }

            if (!String.IsNullOrWhiteSpace(ex.Message))
            {
                return Json(new
                {
                    error = JSON_FAILED,
                    message = ex.Message
                },
                JsonRequestBehavior.AllowGet);
            }

            return Json(new
            {
                error = JSON_FAILED,
                message = ex.ToString()
            },
            JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Current method is intended to encapsulate try catch blocks for Action methods which are called by jquery ajax
        /// This way we are able to restore AntiforgeryToken after wrong AntiforgeryToken validation that is done by ValidateToken method
        /// because ValidateToken throws Exception and in this cases by default ASP renews AntiforgeryToken
        /// </summary>
        /// <param name="call">the function to call</param>
        /// <returns>ActionResult with which ajax call should be terminated</returns>
        public ActionResult CallHandlingJsonException(Func<ActionResult> call)
        {
            try
            {
                return call();
            }
            catch (Exception ex)
            {
                return HandleJSON_UIExceptions(ex);
            }
        }

        internal void ValidateToken()
        {
            if (ValidateTokenMock != null)
            {
                ValidateTokenMock();
                return;
            }

            AntiForgery.Validate(this.Request.Cookies[AntiForgeryConfig.CookieName].Value,
                this.Request.Headers["__RequestVerificationToken"]);
        }

        public void SignOut()
        {
            if (SignOutMock != null)
            {
                SignOutMock();
            }
            else
            {
                FormsAuthentication.SignOut();
                this.HttpContext.Session["user"] = String.Empty;
                Thread.CurrentPrincipal = null;
                this.Session.Abandon();
            }
        }

        /// <summary>
        /// result = "Method ActivationReport_Activations() failed."
        /// </summary>
        public void LogError(string methodName, Exception ex)
        {
            LogError(methodName, null, ex);
        }

        /// <summary>
        /// result = "Method ActivationReport_Activations() failed with Error running query."
        /// </summary>
        public void LogError(string methodName, string errorMsg)
        {
            LogError(methodName, errorMsg, null);
        }

        /// <summary>
        /// result = "Method ActivationReport_Activations() failed with Error running query, Details: Object not set to an instance of an object."
        /// </summary>
        public void LogError(string methodName, string errorMsg, Exception ex)
        {
            if (string.IsNullOrWhiteSpace(errorMsg))
            {
                if (ex != null)
                {
                    Trace.WriteLine(string.Format("ERROR: Method {0} failed with {1}", methodName, ex), CAT);
                }
                else
                {
                    Trace.WriteLine(string.Format("ERROR: Method {0} failed.", methodName), CAT);
                }
            }
            else
            {
                if (ex != null)
                {
                    Trace.WriteLine(string.Format("ERROR: Method {0} failed with {1}, Details: {2}", methodName, errorMsg, ex), CAT);
                }
                else
                {
                    Trace.WriteLine(string.Format("ERROR: Method {0} failed with {1}", methodName, errorMsg), CAT);
                }
            }
        }

        public void LogInfo(string message, params object[] args)
        {
            Trace.WriteLine("INFO: " + string.Format(message, args), CAT);
        }

        public void LogWarning(string message, params object[] args)
        {
            Trace.WriteLine("Warning: " + string.Format(message, args), CAT);
        }


        /// <summary>
        /// Serializes a server-side .NET object to it's equivalent JSON text representation.
        /// </summary>
        public string GetJsonString(JsonResult jsonResult)
        {
            if (jsonResult == null)
            {
                throw new ArgumentNullException("jsonResult");
            }

            System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            return serializer.Serialize(jsonResult.Data);
        }
    }
}
