/*
 * Carries a device's Guid and Name as strings on top of the members inherited from
 * BaseReturnModel.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Device
{
    [ExcludeFromCodeCoverage]
    public class DeviceBasicInfoModel : BaseReturnModel
    {
        public String Guid { get; set; }
        public String Name { get; set; }
    }
}
