/*
 * Describes a license plan and, in a second class, whether each service type is licensed under it.
 * PlanName and ExpiryDateStr are computed on every read through the inherited GetString and
 * GetShortDate helpers, so they always follow PlanType and ExpiryDate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.Licensing
{    
    [ExcludeFromCodeCoverage]
    public class LicensePlanInfoModel : BaseReturnModel
    {
        public LicensePlanInfoModel()
            : base()
        {
            this.ServiceStatuses = new List<LicenseServicePlanStatusModel>();
        }

        public PlanTypeModel PlanType { get; set; }

        public string PlanName
        {
            get
            {
                // The lookup key is "LicensePlanInfoModel_PlanName_" followed by the PlanType name
                // as returned by ToString.
                return GetString("LicensePlanInfoModel_PlanName_" + PlanType.ToString());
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

        public string LicensedUser { get; set; }

        public List<LicenseServicePlanStatusModel> ServiceStatuses { get; set; }
    }

    [ExcludeFromCodeCoverage]
    public class LicenseServicePlanStatusModel
    {
        public LANDETRO.SEP.UI.Models.Device.ServiceTypeModel ServiceType { get; set; }
        public bool Licensed { get; set; }
    }

}
