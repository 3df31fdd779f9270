/*
 * Extends the shared service status with a global exclusion list that both constructors create
 * empty. The copying constructor takes the parent's counts, enabled-group GUIDs, service info and
 * license status; the exclusion list is not taken from the parent.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using LANDETRO.SEP.UI.Models.Group.Policies;

namespace LANDETRO.SEP.UI.Models.Services
{
    [ExcludeFromCodeCoverage]
    public class AVServiceStatusModel : ServiceStatusModel
    {
        public AVServiceStatusModel()
            : base()
        {
            GlobalExclusionList = new List<ExclusionListModel>();
        }

        public AVServiceStatusModel(ServiceStatusModel parentModel)
            : base()
        {
            DevicesManaged = parentModel.DevicesManaged;
            GroupsManaged = parentModel.GroupsManaged;
            // Reference assignment: the GUID list and the service info object stay shared with the
            // parent.
            GrpGuidsWithSvcEnabled = parentModel.GrpGuidsWithSvcEnabled;
            ServiceInfoModel = parentModel.ServiceInfoModel;
            ServiceLicenseStatus = parentModel.ServiceLicenseStatus;
            GlobalExclusionList = new List<ExclusionListModel>();
        }

        public List<ExclusionListModel> GlobalExclusionList { get; set; }
    }
}
