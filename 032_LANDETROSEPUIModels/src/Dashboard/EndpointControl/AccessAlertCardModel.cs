/*
 * Holds the details of one device access alert for its card: device, user, file, category,
 * hardware identifiers, requesting application and access status. Category and AccessMask are not
 * stored. Each read builds a resource key from an enum member name and looks it up through the
 * inherited GetString.
 */
using System;

namespace LANDETRO.SEP.UI.Models.Dashboard.EndpointControl
{
    public class AccessAlertCardModel : BaseReturnModel
    {
        public string DeviceName { get; set; }
        public string Header { get; set; }
        public DateTime Date { get; set; }
        public string Date_Str { get { return GetLongDate(Date); } }
        public string UserName { get; set; }
        public string FilePath { get; set; }
        public string Description { get; set; }
        public string Category { get { return GetString($"DeviceCategoryEnumModel_{DeviceCategory.ToString()}"); } }
        public DeviceCategoryEnumModel DeviceCategory { get; set; }
        public string SystemClass { get; set; }
        public string ConnectivityPort { get; set; }
        public string VendorID { get; set; }
        public string ProductID { get; set; }
        public string Serial { get; set; }
        public string RequestAccess { get; set; }
        public string Application { get; set; }
        public string ProcessId { get; set; }
        /// <summary>
        /// Its text comes from AlertStatus under the AlertStatusEnumModel_ prefix, so changing
        /// AlertStatus is the only way to change it.
        /// </summary>
        public string AccessMask { get { return GetString($"AlertStatusEnumModel_{AlertStatus.ToString()}"); } }
        public AccessStatusEnumModel AlertStatus { get; set; }
    }
}
