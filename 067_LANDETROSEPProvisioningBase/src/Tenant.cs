using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Provisioning.Base
{
    /// <summary>
    /// Tenant configuration object
    /// </summary>
    [DataContract]
    public class Tenant : IEquatable<Tenant>
    {
        #region Public Properties

        /// <summary>
        /// The unique name that identifies the tenant.
        /// This is used to create the domain/TenantName structure on the LANDETRODirectory
        /// </summary>
        [DataMember]
        public string TenantName { get; set; }
        /// <summary>
        /// The user friendly name that is used for display purposes in the UI
        /// </summary>
        [DataMember]
        public string DisplayName { get; set; }
        /// <summary>
        /// Url used to connect to the ldap provider. Used to authenticate logins for this tenant
        /// </summary>
        [DataMember]
        public string LdapUrl { get; set; }

        /// <summary>
        /// Mode that determines how this tenant's user mapping is handled
        /// AD (3GL) - will return the user mapped through Active Directory
        /// DS (LT) - will return the user mapped through the LANDETRODirectory.
        /// </summary>
        [DataMember]
        public DirectoryMode DirectoryMode { get; set; }

        /// <summary>
        /// The name of the machine that the tenant is configured on
        /// This is used to populate the template GW.config on install
        /// </summary>
        [DataMember]
        public string MachineName { get; set; }

        /// <summary>
        /// The port number being used by the tenant
        /// This is used to populate the template GW.config on install
        /// </summary>
        [DataMember]
        public int Port { get; set; }

        /// <summary>
        /// A globally unique id that identifies the tenant for gateway calls
        /// </summary>
        [DataMember]
        public string HandshakeKey { get; set; }
        
        
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new Tenant object that can be passed into a <see cref="Provisioning.AddTenant"/> command.
        /// </summary>
        /// <param name="tenantName">The unique name that identifies the tenant.
        /// This is used to create the domain/TenantName structure on the LANDETRODirectory</param>
        /// <param name="displayName">User friendly tenant name that is used for display purposes in the UI</param>
        /// <param name="ldapUrl">Url used to connect to the ldap provider.
        /// Used to authenticate logins for this tenant</param>
        public Tenant(string tenantName, string displayName, string ldapUrl, DirectoryMode mode = DirectoryMode.AD)
        {
            // A fresh handshake key is made for every new instance, so two tenants built from the
            // same values never share a key.
            TenantName = tenantName;
            DisplayName = displayName;
            LdapUrl = ldapUrl;
            DirectoryMode = mode;
            HandshakeKey = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Default constructor - used for deserialization
        /// </summary>
        public Tenant()
        {
            // A key is also made here, but data-contract deserialization does not run
            // constructors, so a deserialized tenant keeps only the key held in its data.
            DirectoryMode = DirectoryMode.AD;
            HandshakeKey = Guid.NewGuid().ToString();
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Returns an XML serialized string of the <see cref="Tenant"/> instance
        /// </summary>
        /// <returns></returns>
        public string SerializeToXml()
        {
            // GetType() serializes the runtime type, so a derived instance writes its own contract
            // and not the Tenant contract.
            DataContractSerializer serializer = new DataContractSerializer(GetType());
            StringBuilder sb = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(sb))
            {
                serializer.WriteObject(writer, this);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Creates a new instance of <see cref="Tenant"/> from an XML string serialized instance.
        /// </summary>
        /// <param name="xml">An XML formatted string that represents a specific instance of the <see cref="Tenant">/> class.</param>
        /// <returns></returns>
        public static Tenant FromXmlString(string xml)
        {
            DataContractSerializer serializer = new DataContractSerializer(typeof(Tenant));

            // The XML is read from the string itself, so the encoding named in its declaration
            // (UTF-16 from SerializeToXml) is not matched against any byte encoding.
            using (XmlReader reader = XmlReader.Create(new System.IO.StringReader(xml)))
            {
                //return the de-serialized object
                return (Tenant)serializer.ReadObject(reader);
            }
        }

        /// <summary>
        /// Creates a new deep copy of the existing tenant object.
        /// </summary>
        /// <returns></returns>
        public Tenant Clone()
        {
            // The clone goes through the full constructor and then takes the original's
            // HandshakeKey; it equals the original because equality uses only TenantName.
            Tenant clone = new Tenant(TenantName, DisplayName, LdapUrl, this.DirectoryMode);
            clone.HandshakeKey = HandshakeKey;
            clone.MachineName = MachineName;
            clone.Port = Port;
            return clone;
        }
        #endregion

        #region IEquatable<Tenant> Members

        /// <summary>
        /// Returns true if the two tenants have the same <see cref="Tenant.TenantName"/>,
        /// having the same name is enough to make a tenant unique
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(Tenant other)
        {
            // A null other is never equal, so no null dereference occurs.
            if (other == null)
                return false;

            // Only TenantName is compared, and the comparison is ordinal and case-sensitive, so
            // "Acme" and "acme" are different tenants.
            return this.TenantName == other.TenantName;
        }

        #endregion

        /// <summary>
        /// GetHashCode is overridden to match, so hashed collections treat two equal tenants as
        /// the same key.
        /// </summary>
        public override bool Equals(object obj)
        {
            Tenant t = obj as Tenant;
            if (t == null)
                return false;

            return this.Equals(t);
        }

        public override int GetHashCode()
        {
            return TenantName == null ? 0 : TenantName.GetHashCode();
        }
    }
}
