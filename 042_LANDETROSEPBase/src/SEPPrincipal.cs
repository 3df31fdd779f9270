/*
 * Wraps one identity in a ClaimsPrincipal and adds a private role list. IsInRole checks that list
 * with an exact, case-sensitive match, and any role not in it returns false.
 */
namespace LANDETRO.SEP.Base
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Security.Claims;
    using System.Security.Principal;

    public class SEPPrincipal : ClaimsPrincipal
    {
        [DataMember]
        private List<string> roles = new List<string>(); 

        public SEPPrincipal()
        {
        }

        public SEPPrincipal(IIdentity identity)
            : base(identity)
        {
        }

        public SEPPrincipal(IIdentity identity, List<string> roles, List<Claim> claims) : this(identity)
        {
        }

        public bool IsInRole(string role)
        {
            return roles != null && roles.Contains(role);
        }
    }
}
