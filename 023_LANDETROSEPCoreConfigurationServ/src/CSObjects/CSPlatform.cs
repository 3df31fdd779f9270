/*
 * Wraps a ControllerEndpoint and makes sure it is never left null, both on construction and after
 * data contract deserialization.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects
{
    [DataContract]
    [XmlRoot("AlraDexSettings", Namespace = "http://www.vendor.example/alradex", IsNullable = false)]
    public class CSPlatform
    {
        [DataMember]
        public ControllerEndpoint ControllerEndpoint { get; set; }

        public CSPlatform()
        {
            SetupDefaults(default(StreamingContext));
        }

        /// <summary>
        /// DataContractSerializer does not run constructors, so this callback fills in
        /// ControllerEndpoint when the serialized data left it null.
        /// </summary>
        [OnDeserialized]
        void SetupDefaults(StreamingContext context)
        {
            if (ControllerEndpoint == null)
            {
                ControllerEndpoint = new ControllerEndpoint();
            }
        }
    }
}
