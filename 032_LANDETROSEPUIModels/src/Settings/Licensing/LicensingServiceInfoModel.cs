/*
 * Describes one licensed service: its type, default-enabled flag, status, expiry date, enabled
 * device count, licensed total and the groups it is active on. The status text, date string, bar
 * flag and usage percentage are computed on each read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using LANDETRO.SEP.UI.Models.Group;

namespace LANDETRO.SEP.UI.Models.Settings.Licensing
{
    [ExcludeFromCodeCoverage]
    public class LicensingServiceInfoModel : BaseReturnModel
    {
        public LicensingServiceInfoModel()
            : base()
        {
            this.DefaultEnabled = false;            
            this.GroupsActiveOn = new List<GroupModel>();
            this.EnabledDevs = 0;
            this.LicensedTotal = 0;
        }

        public LANDETRO.SEP.UI.Models.Device.ServiceTypeModel ServiceType { get; set; }
        public string ServiceName { get { return this.ServiceType.ToString(); } }

        public bool DefaultEnabled { get; set; }

        public LicServiceStatusModel Status { get; set; }
        public string StatusStr
        {
            get
            {
                return GetString("LicensingServiceInfoModel_StatusStr_" + Status.ToString());
            }
        }

        public DateTime ExpiryDate { get; set; }
        public string ExpiryDateStr
        {
            get
            {
                return GetShortDate(ExpiryDate);
            }
        }

        public int EnabledDevs { get; set; }
        public int LicensedTotal { get;set; }

        /// <summary>
        /// False only when LicensedTotal is exactly int.MaxValue; every other total, zero included,
        /// shows the bar.
        /// </summary>
        public bool ShowBar { get { return LicensedTotal != int.MaxValue; } }

        public int LicensedPercentage 
        { 
            get
            {
                try
                {
                    // Uses decimal Math.Round's default to-even rule: 3 of 4 gives 75, and 5 of 8
                    // gives 62.5, which rounds to 62. A zero LicensedTotal throws
                    // DivideByZeroException; the catch turns that and any other failure into 0.
                    return decimal.ToInt32(Math.Round((decimal)(EnabledDevs) / (decimal)(LicensedTotal) * 100));
                }catch
                {
                    return 0;
                }
            }
        }                        
        public List<GroupModel> GroupsActiveOn { get; set; }

    }

}
