/*
 * Searches for users by pattern through a remote IUserSearcher service. Singleton first points
 * WCFEnvironment.ClientSettingsPath at the web application's Settings folder when a request is
 * present, then builds a new instance holding the authentication callback. SearchForUser hands
 * that callback to SingletonManagement.RemoteFuncCall together with a delegate that opens a proxy
 * and returns the service's result.
 */
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.UserSearcher.Base;
using LANDETRO.SEP.WCF.Client;
using System;
using System.Collections.Generic;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    public class RemoteUserSearcher
    {

        private Func<bool> AuthenticateCallback;
        public RemoteUserSearcher(Func<bool> authenticateCallback)
        {
            this.AuthenticateCallback = authenticateCallback;
        }

        public static RemoteUserSearcher Singleton(Func<bool> authenticateCallback)
        {
			// Outside a web request this is skipped, leaving ClientSettingsPath unchanged.
			if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request.PhysicalApplicationPath != null)
            {
                WCFEnvironment.ClientSettingsPath = System.IO.Path.Combine(System.Web.HttpContext.Current.Request.PhysicalApplicationPath , "Settings");
            }
            return new RemoteUserSearcher(authenticateCallback);
        }

        public List<User> SearchForUser(string pattern)
        {
            return SingletonManagement.RemoteFuncCall<List<User>>(delegate
            {
                // The using block disposes the proxy once the delegate returns.
                using (SEPClient<IUserSearcher, SEPFormsInspector> proxy = new SEPClient<IUserSearcher, SEPFormsInspector>(Authentication.Form))
                {
                    return proxy.Client.SearchForUser(pattern).Result;
                }
            }, this.AuthenticateCallback, 1);
        }			
		

    }
}
