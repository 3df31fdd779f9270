/*
 * Joins the description, the MAC address and the IP list (joined by JoinList with a comma and
 * space) into one string, with HTML line-break tags between the three parts.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Device
{
    [ExcludeFromCodeCoverage]
    public class DeviceNetworkCardInfoModel : BaseReturnModel
    {
        public string Description { get; set; }
        public string MacAddress { get; set; }
        /// <summary>
        /// It has no initializer, so IPAddress starts null and is passed to JoinList as is.
        /// </summary>
        public List<string> IPAddress { get; set; }

        public string NetworkCard
        {
            get { return string.Format("{0}<br>{1}<br>{2}", Description, MacAddress, JoinList(", ", IPAddress)); }
        }
    }
}
