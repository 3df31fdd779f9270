namespace LANDETRO.Common.WCF.Base
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Principal;

    /// <summary>
    /// The user name, password and tenant a client signs in with. It is not authenticated itself:
    /// the message inspector turns it into the identity header the service authenticates.
    /// </summary>
    [Serializable]
    [DataContract]
    public class FormsIdentity : IIdentity
    {
        [DataMember]
        private string name;

        [DataMember]
        private string password;

        [DataMember]
        private string tenantName;

        public FormsIdentity(string name, string password, string tenantName)
        {
            this.name = name;
            this.password = password;
            this.tenantName = tenantName;
        }

        public string Name
        {
            get { return name; }
        }

        public string Password
        {
            get { return password; }
        }

        public string TenantName
        {
            get { return tenantName; }
        }

        public string AuthenticationType
        {
            get { return "Forms"; }
        }

        public bool IsAuthenticated
        {
            get { return false; }
        }
    }
}
