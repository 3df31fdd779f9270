/*
 * Extends the shared service status with global black and white lists of device exceptions, each
 * paired with a list mode and an editable flag. Both constructors give the same defaults: empty
 * lists, the global blacklisted and whitelisted modes, and both lists editable.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using LANDETRO.SEP.UI.Models.Group.Policies;

namespace LANDETRO.SEP.UI.Models.Services
{
    [ExcludeFromCodeCoverage]
    public class ECServiceStatusModel : ServiceStatusModel
    {
        public ECServiceStatusModel()
            :base()
        {
            GlobalBlackList = new List<DeviceExceptionModel>();
            GlobalWhiteList = new List<DeviceExceptionModel>();
            BlacklistType = ExceptionListMode.GlobalBlacklistedExceptions;
            IsBlacklistEditible = true;
            WhitelistType = ExceptionListMode.GlobalWhitelistedExceptions;
            IsWhitelistEditible = true;
        }

        /// <summary>
        /// base() first applies the base defaults; the next five assignments then overwrite them
        /// with the parent's values.
        /// </summary>
        public ECServiceStatusModel(ServiceStatusModel parentModel)
            : base()
        {
            DevicesManaged = parentModel.DevicesManaged;
            GroupsManaged = parentModel.GroupsManaged;
            // The GUID list and service info object are shared with the parent by reference, not
            // duplicated.
            GrpGuidsWithSvcEnabled = parentModel.GrpGuidsWithSvcEnabled;
            ServiceInfoModel = parentModel.ServiceInfoModel;
            ServiceLicenseStatus = parentModel.ServiceLicenseStatus;
            // These six defaults repeat the parameterless constructor, so a change to one set must
            // also be made in the other.
            GlobalBlackList = new List<DeviceExceptionModel>();
            GlobalWhiteList = new List<DeviceExceptionModel>();
            BlacklistType = ExceptionListMode.GlobalBlacklistedExceptions;
            IsBlacklistEditible = true;
            WhitelistType = ExceptionListMode.GlobalWhitelistedExceptions;
            IsWhitelistEditible = true;
        }

        public List<DeviceExceptionModel> GlobalBlackList { get; set; }
        public List<DeviceExceptionModel> GlobalWhiteList { get; set; }

        public ExceptionListMode BlacklistType { get; set; }
        public bool IsBlacklistEditible { get; set; }

        public ExceptionListMode WhitelistType { get; set; }
        public bool IsWhitelistEditible { get; set; }
    }


}
