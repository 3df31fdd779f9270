/*
 * Report model for encryption alerts by device, holding the device names and the alert rows; the
 * constructor creates the row list.
 */
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting.Designers.EndPointControl.Models
{
    public class EncryptionAlertsByDeviceModel : BaseReportModel
    {

        #region :: Ctor ::

        public EncryptionAlertsByDeviceModel()
        {
            this.EncryptionAlertsTable = new List<EncryptionAlertsRowTableModel>();
        }
        #endregion

        #region :: Props ::

        public string DeviceNamesSummary
        {
            get
            {
                return string.Join(",", this.DeviceNames);
            }
        }
        /// <summary>
        /// Unlike the row list, this starts null, so assign it before reading DeviceNamesSummary.
        /// The summary joins names with a bare comma.
        /// </summary>
        public List<string> DeviceNames { get; set; }

        public List<EncryptionAlertsRowTableModel> EncryptionAlertsTable { get; set; }
        #endregion
    }
}
