/*
 * Holds one device's patch summary row. The four text properties store the assigned value as is
 * but return it through BaseModel's HandleNA on every read. The backing field therefore keeps the
 * raw value while readers see only the handled form. The four counts start at zero.
 */
namespace LANDETRO.SEP.Core.Reporting.Designers.PatchManagement.Models
{
    public class SummaryPatchRowModel: BaseModel
    {
        private string _group;
        public string Group 
        { 
            get
            {
                // The substitution happens only in the getter, so reading Group back returns
                // HandleNA's result, not necessarily the value that was set.
                return HandleNA(_group);
            }
            set
            {
                _group = value;
            }
        }
        private string _deviceName;
        public string DeviceName 
        { 
            get
            {
                return HandleNA(_deviceName);
            }
            set
            {
                _deviceName = value;
            }
        }
        private string _ipAddress;
        public string IPAddress
        {
            get
            {
                return HandleNA(_ipAddress);
            }
            set
            {
                _ipAddress = value;
            }
        }
        private string _os;
        public string OS 
        {
            get
            {
                return HandleNA(_os);
            }
            set
            {
                _os = value;
            }
        }
        public int InstalledCount { get; set; }
        public int MissingCount { get; set; }
        public int FailedCount { get; set; }
        public int IgnoredCount { get; set; }
        public SummaryPatchRowModel()
        {
            // Ints already default to zero, so this only makes the starting counts explicit.
            InstalledCount = MissingCount = FailedCount = IgnoredCount = 0;
        }
    }
}
