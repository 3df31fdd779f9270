/*
 * Plain table row with date, machine, user and access status. It does not derive from
 * BaseEPCModel, so AccessTypeStr repeats the status switch inline.
 */
using System;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;

namespace LANDETRO.SEP.Core.Reporting.Designers.EndPointControl.Models
{
    public class EPCDetailedReportTableModel
    {

        #region :: Props ::

        public DateTime Date { get; set; }

        public string MachineName { get; set; }

        public string User { get; set; }

        public AccessStatus AccessStatus { get; set; }

        public string AccessTypeStr
        {
            get
            {
                // Only Allow reads "Allow"; every other value reads "Block".
                switch (AccessStatus)
                {
                    case AccessStatus.Allow:
                        return "Allow";
                    default:
                        return "Block";
                }
            }
        }


        #endregion
    }
}
