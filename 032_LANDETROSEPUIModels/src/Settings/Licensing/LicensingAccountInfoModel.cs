/*
 * Describes the licensing account: its status, licensed user, accounts link, plan and per-service
 * info; the constructor creates the plan and the service list empty. Three read-only properties
 * derive display values from AccountStatus: a text looked up through GetString, a class string and
 * an icon class string.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.Licensing
{
    [ExcludeFromCodeCoverage]    
    public class LicensingAccountInfoModel : BaseReturnModel
    {
        public LicensingAccountInfoModel()
            : base()
        {
            this.PlanInfo = new LicensePlanInfoModel();
            this.Services = new List<LicensingServiceInfoModel>();
        }

        public AccountStatusModel AccountStatus { get; set; }
        public string AccountStatusStr        
        {
            get
            {
                // The key is "LicensingAccountInfoModel_AccountStatusStr_" plus the AccountStatus
                // name.
                return GetString("LicensingAccountInfoModel_AccountStatusStr_" + AccountStatus.ToString());
            }
        }

        public string AccountStatusClass
        {
            get
            {
                // Only Authenticated yields an empty class string; every other status value yields
                // "failed".
                switch(AccountStatus)
                {
                    case AccountStatusModel.Authenticated:
                        return "";
                    default:
                        return "failed";                        
                }
            }
        }
        public string AccountStatusIcon
        {
            get
            {
                // Same split as AccountStatusClass: one icon class for Authenticated and another
                // for every other value.
                switch (AccountStatus)
                {
                    case AccountStatusModel.Authenticated:
                        return "icon icon-pictos-446";
                    default:
                        return "icon icon-pictos-610";                        
                }
            }
        }

        public string LicensedUser { get; set; }

        public string LANDETROAccountsUrl { get; set; }

        public LicensePlanInfoModel PlanInfo { get; set; }
        public List<LicensingServiceInfoModel> Services { get; set; }
    }

}
