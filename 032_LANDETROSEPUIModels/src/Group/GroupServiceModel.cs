/*
 * Describes one service of a group and whether it is enabled.
 */
using LANDETRO.SEP.UI.Models.Device;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group
{
    [ExcludeFromCodeCoverage]
    public class GroupServiceModel : BaseReturnModel
    {
        /// <summary>
        /// The resource key is built from the enum member's name, so renaming a ServiceTypeModel
        /// member needs a matching resource key.
        /// </summary>
        public string Name => GetString("DeviceServiceStatusModel_Name_" + this.Type);

        public ServiceTypeModel Type { get; set; }

        public bool Enabled { get; set; }
    }
}
