namespace LANDETRO.Common.WCF.Base
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Security.Principal;

    /// <summary>
    /// A principal as the services return it: an identity and its roles, serializable.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(FormsIdentity))]
    [KnownType(typeof(LANDETROWindowsIdentity))]
    public class LANDETROPrincipal : IPrincipal
    {
        [DataMember]
        public IIdentity Identity { get; set; }

        [DataMember]
        public List<string> Roles { get; set; }

        public bool IsInRole(string role)
        {
            return Roles != null && Roles.Contains(role);
        }
    }
}
