/*
 * Group usage row holding the raw Date and AccessStatus along with the group, machine and user
 * names. Date_Str and AccessStatus_Str convert the raw values through BaseEPCModel on each read.
 */
using System;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;


namespace LANDETRO.SEP.Core.Reporting.Designers.EndPointControl.Models
{
    public class HardwareDveusageInGrpTableModel : BaseEPCModel
    {

        #region :: Props ::

        public DateTime Date { get; set; }

        public string Date_Str
        {
            get
            {
                // A default Date gives "N/A".
                return this.ConvertDateTimeToString(this.Date, "MM/dd/yyyy hh:mm tt");
            }
        }

        public string MachineName { get; set; }

        public string User { get; set; }


        public AccessStatus AccessStatus { get; set; }

        public string GroupName { get; set; }


        public string AccessStatus_Str
        {
            get
            {
                // Any status other than Allow reads "Block".
                return this.ConvertAccessStatusToString(this.AccessStatus);
            }
        }

        #endregion

    }
}
