/*
 * Extends the shared service status with a global exclusion list, which each constructor starts as
 * a new empty list. The second constructor turns a plain status into this type by taking over the
 * parent's counts, group GUIDs, service info and license status.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using LANDETRO.SEP.UI.Models.Group.Policies;

namespace LANDETRO.SEP.UI.Models.Services
{
    [ExcludeFromCodeCoverage]
    public class ATServiceStatusModel : ServiceStatusModel
    {
        public ATServiceStatusModel()
            : base()
        {
            GlobalExclusionList = new List<ExclusionListModel>();
        }

        public ATServiceStatusModel(ServiceStatusModel parentModel)
            : base()
        {
            DevicesManaged = parentModel.DevicesManaged;
            GroupsManaged = parentModel.GroupsManaged;
            // The list reference is assigned, not duplicated, so this object and the parent share
            // one GUID list.
            GrpGuidsWithSvcEnabled = parentModel.GrpGuidsWithSvcEnabled;
            ServiceInfoModel = parentModel.ServiceInfoModel;
            ServiceLicenseStatus = parentModel.ServiceLicenseStatus;
            GlobalExclusionList = new List<ExclusionListModel>();
        }

        public List<ExclusionListModel> GlobalExclusionList { get; set; }
    }
}
