/*
 * Bundles a host name with its software and hardware inventories into one serializable record. The
 * Required attribute makes HostName mandatory for any validation that reads data annotations.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public class AssetTrackingInfo : Entry
    {
        [Required]
        [DataMember]
        public string HostName { get; set; }

        [DataMember]
        public AssetTrackingSoftware Software { get; set; }
		
		[DataMember]
        public AssetTrackingHardware Hardware { get; set; }

        public AssetTrackingInfo()
        {
        }

        public AssetTrackingInfo(string hostname, AssetTrackingSoftware software, AssetTrackingHardware hardware)
        {
            HostName = hostname;
            Software = software;
            Hardware = hardware;
        }
       
        /// <summary>
        /// Copies references only, so the copy shares the same Software and Hardware objects with
        /// assetInfo. A null argument throws NullReferenceException.
        /// </summary>
        public AssetTrackingInfo(AssetTrackingInfo assetInfo)
        {
            HostName = assetInfo.HostName;
            Software = assetInfo.Software;
            Hardware = assetInfo.Hardware;
        }
    }
}
