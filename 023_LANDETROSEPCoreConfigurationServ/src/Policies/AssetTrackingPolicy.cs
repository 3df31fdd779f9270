/*
 * A SchedulablePolicy whose only addition is setting ServiceType to AssetTracking on construction.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Policies
{
    [DataContract]
    public class AssetTrackingPolicy : SchedulablePolicy
    {

        public AssetTrackingPolicy()
        {
            ServiceType = Service.AssetTracking;
        }
    }
}
