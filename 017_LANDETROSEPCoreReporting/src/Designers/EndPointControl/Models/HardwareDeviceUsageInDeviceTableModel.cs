/*
 * Plain usage row keeping the raw Date and the AccessType enum. It has no text conversions and
 * does not derive from BaseEPCModel.
 */
using System;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;

namespace LANDETRO.SEP.Core.Reporting.Designers.EndPointControl.Models
{
    public class HardwareDeviceUsageInDeviceTableModel
    {

        #region :: Props ::

        public DateTime Date { get; set; }

        public string MachineName { get; set; }

        public string User { get; set; }

        public AccessType AccessType { get; set; }

        #endregion
    }
}
