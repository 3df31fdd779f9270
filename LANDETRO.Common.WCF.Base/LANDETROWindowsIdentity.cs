namespace LANDETRO.Common.WCF.Base
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Principal;

    /// <summary>
    /// A Windows account as the services return it: the account name, serializable.
    /// </summary>
    [Serializable]
    [DataContract]
    public class LANDETROWindowsIdentity : IIdentity
    {
        [DataMember]
        public string Name { get; set; }

        public string AuthenticationType
        {
            get { return "Windows"; }
        }

        public bool IsAuthenticated
        {
            get { return !string.IsNullOrEmpty(Name); }
        }
    }
}
