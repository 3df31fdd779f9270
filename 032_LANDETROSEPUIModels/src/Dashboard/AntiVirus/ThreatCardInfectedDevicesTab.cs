/*
 * Holds the rows that list each device a threat has infected for the threat card; the list starts
 * empty.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Dashboard.AntiVirus
{
    [ExcludeFromCodeCoverage]
    public class ThreatCardInfectedDevicesTab : BaseReturnModel
    {
        public List<ThreatCardDeviceRowModel> DevicesTableThreatRows = new List<ThreatCardDeviceRowModel>();
    }
}
