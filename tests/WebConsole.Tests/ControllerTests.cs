/*
 * Checks how the controller's CallHandlingJsonException turns an exception thrown by the action
 * body into a JSON result, using FavIconController. An Unauthorized UIInternalException gives the
 * access-denied message and the failed error marker; any other exception gives its own message.
 * Read takes one property of the result's data by reflection.
 */
using System;
using System.Web.Mvc;
using LANDETRO.SEP.UI.Controllers;
using LANDETRO.SEP.UI.Gateway;
using LANDETRO.SEP.UI.Helpers.Exceptions;
using Xunit;

namespace WebConsole.Tests
{
    public class ControllerTests
    {
        [Fact]
        public void AJsonActionRefusedForWantOfPermissionAnswersAccessDeniedAndOtherFailuresTheirMessage()
        {
            var controller = new FavIconController();

            var denied = (JsonResult)controller.CallHandlingJsonException(() => { throw new UIInternalException(SEPUIError.Unauthorized.ToString()); });
            var failed = (JsonResult)controller.CallHandlingJsonException(() => { throw new InvalidOperationException("service down"); });

            Assert.Equal(BaseController.JSON_ACCESS_DENIED, Read(denied, "message"));
            Assert.Equal(BaseController.JSON_FAILED, Read(denied, "error"));
            Assert.Equal("service down", Read(failed, "message"));
            Assert.Equal(JsonRequestBehavior.AllowGet, denied.JsonRequestBehavior);
        }

        private static object Read(JsonResult result, string name)
        {
            // Data has a type unknown at compile time, so the property is found by name at run
            // time.
            return result.Data.GetType().GetProperty(name).GetValue(result.Data);
        }
    }
}
