/*
 * Holds the counts and headers for the devices page summary bar. The base constructor localizes
 * the three headers; the counts are ints and start at 0 until set.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models
{
    [ExcludeFromCodeCoverage]
    public class DevicesPgGeneralInfoModel : LocalizableModel
    {
        /*
         * 
         * Managed group (2) Managed devices (3) Services deployed (10)
            2	 3	10
         */
        public int GroupsCount { get; set; }
        public int DevicesCount { get; set; }
        public int ServicesCount { get; set; }

        public string GroupsHeader { get; set; }
        public string DevicesHeader { get; set; }
        public string ServicesHeader { get; set; }
    }
}
