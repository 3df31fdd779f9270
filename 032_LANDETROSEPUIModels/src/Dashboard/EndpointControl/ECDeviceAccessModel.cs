/*
 * Holds one device access attempt for the endpoint control alerts table. Date_Str, AlertStatus_Str
 * and DeviceCategory_Str are recomputed on each read. The date goes through GetShortDate, and each
 * enum label is a GetString lookup under a key built from the member name.
 */
using System;

namespace LANDETRO.SEP.UI.Models.Dashboard.EndpointControl
{
    /// <summary>
    /// Model containing data for Endpoint Control's Alert.
    /// </summary>
    public class ECDeviceAccessModel : BaseReturnModel
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public string User { get; set; }
        public string Machine { get; set; }
        public DateTime Date { get; set; }
        public string Date_Str { get { return GetShortDate(Date); } }
        public AccessStatusEnumModel AccessStatus { get; set; }
        public string AlertStatus_Str { get { return GetString($"AlertStatusEnumModel_{AccessStatus.ToString()}"); } }
        public DeviceCategoryEnumModel DeviceCategory { get; set; }
        public string DeviceCategory_Str { get { return GetString($"DeviceCategoryEnumModel_{DeviceCategory.ToString()}"); } }
        public string ApplicationName { get; set; }
    }
}
