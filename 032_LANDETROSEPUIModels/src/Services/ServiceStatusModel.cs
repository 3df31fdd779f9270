/*
 * Holds per-service usage and license data: managed device and group counts, the GUIDs of groups
 * with the service enabled, licensing service info and a license status. It also formats all of it
 * into one diagnostic string. A new instance starts as Expired with zero counts, an empty GUID
 * list and no service info. The derived AT, AV and EC status models copy these members from an
 * instance of this class.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using LANDETRO.SEP.UI.Models.Settings.Licensing;

namespace LANDETRO.SEP.UI.Models.Services
{
    [ExcludeFromCodeCoverage]
    public class ServiceStatusModel : BaseReturnModel
    {
        /// <summary>
        /// A public field rather than a property; the constructor sets it to Expired until a caller
        /// assigns the real status.
        /// </summary>
        public ServiceLicenseStatusEnumModel ServiceLicenseStatus;

        public ServiceStatusModel()
            : base()
        {
            ServiceLicenseStatus = ServiceLicenseStatusEnumModel.Expired;
            GrpGuidsWithSvcEnabled = new List<string>();
            DevicesManaged = 0;
            GroupsManaged = 0;
        }

        public int DevicesManaged { get; set; }

        public int GroupsManaged { get; set; }

        public LicensingServiceInfoModel ServiceInfoModel { get; set; }

        public List<string> GrpGuidsWithSvcEnabled { get; set; }

        public override string ToString()
        {
            StringBuilder someResult = new StringBuilder();
            someResult.AppendFormat("DevicesManaged={0}", DevicesManaged);
            someResult.AppendFormat(", GroupsManaged={0}", GroupsManaged);

            someResult.Append(", GrpGuidsWithSvcEnabled=[");
            // A null list still prints as empty brackets, "GrpGuidsWithSvcEnabled=[]"; two GUIDs a
            // and b print as "[a, b]".
            if (GrpGuidsWithSvcEnabled != null)
            {
                someResult.Append(string.Join(", ",GrpGuidsWithSvcEnabled));
            }
            someResult.Append("]");


            someResult.Append(", ServiceInfoModel=[");
            // With no service info the section reads "ServiceInfoModel=[]"; otherwise the default
            // flag, active groups, enabled device count and licensed total go inside the brackets.
            if (ServiceInfoModel != null)
            {
                someResult.AppendFormat("DefaultEnabled={0}", ServiceInfoModel.DefaultEnabled);
               
                someResult.AppendFormat(", GroupsActiveOn=[");
                if (ServiceInfoModel.GroupsActiveOn != null)
                {
                    foreach (var aGroupModel in ServiceInfoModel.GroupsActiveOn)
                    {
                        // Every group entry ends with ", ", the last one included, so two groups
                        // print as "[ Guid=..., inherit=...], [ Guid=..., inherit=...], ]".
                        someResult.AppendFormat("[ Guid={0}, Name={1}, Desc={2}, SID={3}, inherit={4}], ",
                            aGroupModel.Guid, aGroupModel.Name, aGroupModel.Description, aGroupModel.SettingsID, aGroupModel.AVInheritingSettings);
                    }
                }
                someResult.Append("]");

                someResult.AppendFormat(", EnabledDevs={0}", ServiceInfoModel.EnabledDevs);
                someResult.AppendFormat(", LicensedTotal={0}", ServiceInfoModel.LicensedTotal);
            }

            someResult.Append("]");

            someResult.AppendFormat(", ServiceLicenseStatus={0}", ServiceLicenseStatus);

            return someResult.ToString();
        }
    }
}
