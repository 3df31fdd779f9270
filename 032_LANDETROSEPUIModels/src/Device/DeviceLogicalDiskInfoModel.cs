/*
 * Describes one logical drive and joins it into a single line: the name, the formatted size, a
 * dash, the formatted free space and the word Free, with Size and Free each passed through
 * FormatBytes.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Device
{
    [ExcludeFromCodeCoverage]
    public class DeviceLogicalDiskInfoModel : BaseReturnModel
    {
        public string Name { get; set; }
        public long Size { get; set; }
        public long Free { get; set; }

        public string StorageCapacity
        {
            get
            {
                return string.Format("{0} {1} - {2} Free", Name, FormatBytes(Size), FormatBytes(Free));
            }
        }
    }
}
