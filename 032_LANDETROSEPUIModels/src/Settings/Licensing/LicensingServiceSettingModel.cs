/*
 * Carries one service's licensing setting: service type, default-enabled flag and group GUIDs;
 * GroupGuids has no initializer and is null until assigned.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.Licensing
{
    [ExcludeFromCodeCoverage]
    public class LicensingServiceSettingModel
    {
        public LANDETRO.SEP.UI.Models.Device.ServiceTypeModel ServiceType { get; set; }
        public bool EnabledByDefault { get; set; }
        public List<string> GroupGuids { get; set; }
    }

}
