/*
 * One usage row for a device, with the date and the access status already held as text.
 */
namespace LANDETRO.SEP.Core.Reporting.Designers.EndPointControl.Models
{
    public class HardwareDeviceUsageInDeviceRowModel
    {

        #region :: Props ::

        public string Username { get; set; }
        public string DateAndTime { get; set; }
        public string AccessStatus { get; set; }

        #endregion

    }
}
