/*
 * Checks a listener request's Basic-auth principal against the configured user name and password,
 * and accepts every request when no user name is set.
 */
using System;
using System.Net;
using System.Security.Principal;

namespace AgentFramework
{
    public class ServerAuthentication
    {
        public string User { get; set; }
        public string Password { get; set; }

        public bool AuthenticateRequest(IPrincipal principalUser)
        {
            if (String.IsNullOrEmpty(User))
            {
                return true;
            }
            if (principalUser == null)
            {
                return false;
            }
            
            // The cast assumes Basic authentication, which CommServerHost enables exactly when a
            // user name is set.
            HttpListenerBasicIdentity principal = (HttpListenerBasicIdentity)principalUser.Identity;
            if (principal.Name != User)
            {
                return false;
            }
            // The received password goes through Security.Decrypt before it is compared with
            // Password.
            if (Security.Decrypt(principal.Password) != Password)
            {
                return false;
            }
            return true;
        }
    }
}
