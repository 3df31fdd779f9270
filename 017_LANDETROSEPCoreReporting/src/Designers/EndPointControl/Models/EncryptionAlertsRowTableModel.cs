/*
 * Flat encryption-alert row with no derived properties. Unlike the endpoint-control rows,
 * DeviceCategory is held as a plain string rather than an enum.
 */
using System;

namespace LANDETRO.SEP.Core.Reporting.Designers.EndPointControl.Models
{
    public class EncryptionAlertsRowTableModel
    {

        #region :: Props ::

        public string Group { get; set; }
        public string DeviceName { get; set; }
        public DateTime DateTime { get; set; }
        public string UserName { get; set; }
        public string ComputerName { get; set; }
        public string DeviceCategory { get; set; }
        public bool Encrypted { get; set; }
        #endregion

    }
}
