/*
 * Report model for encryption alerts by group, holding group names, device names and alert rows.
 * The constructor creates only the row list.
 */
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting.Designers.EndPointControl.Models
{
    public class EncryptionAlertsAttachedToGroupModel : BaseReportModel
    {

        #region :: Ctor ::

        public EncryptionAlertsAttachedToGroupModel()
        {
            this.EncryptionAlertsTable = new List<EncryptionAlertsRowTableModel>();
        }
        #endregion

        #region :: Props ::

        public string GroupNamesSummary
        {
            get
            {
                return string.Join(",", this.GroupNames);
            }
        }

        /// <summary>
        /// This list and DeviceNames have no default, so assign them before reading their
        /// summaries, because string.Join throws on a null list. Names are joined with a bare
        /// comma.
        /// </summary>
        public List<string> GroupNames { get; set; }

        public string DeviceNamesSummary
        {
            get
            {
                return string.Join(",", this.DeviceNames);
            }
        }

        public List<string> DeviceNames { get; set; }

        public List<EncryptionAlertsRowTableModel> EncryptionAlertsTable { get; set; }

        #endregion
    }
}
