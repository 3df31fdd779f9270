/*
 * Holds the overview facts of one device and turns them into display text only when they are read.
 * Each text property keeps the raw value in a backing field and passes it through EvaluateNA in
 * its getter. The sizes and the BIOS date have separate read-only Str properties. Three public
 * lists carry network cards, RAM sizes and logical drives, and each starts empty. No setter
 * transforms anything, so each Str property reflects the current values at the moment it is read.
 */
using System;
using System.Collections.Generic;

namespace LANDETRO.SEP.UI.Models.Device
{
    /// <summary>
    /// Model used by device card, OverviewTab subcontroller/view
    /// </summary>
    public class DeviceCardOverviewTabModel : BaseReturnModel
    {
        /// <summary>
        /// Backing fields keep the value exactly as assigned; the getters never write back, so
        /// EvaluateNA runs on every read.
        /// </summary>
        private string _architecture;
        private string _bios;
        private string _buildNo;
        private string _model;
        private string _os;
        private string _processor;
        private string _systemDrive;

        /// <summary>
        ///     List of Network cards contained in a device
        /// </summary>
        public List<DeviceNetworkCardInfoModel> NetworkCards = new List<DeviceNetworkCardInfoModel>();

        /// <summary>
        ///     List of RAM sticks contained in a device
        /// </summary>
        public List<long> RAM = new List<long>();

        /// <summary>
        ///     List of Logical Drives contained in a device
        /// </summary>
        public List<DeviceLogicalDiskInfoModel> StorageCapacity = new List<DeviceLogicalDiskInfoModel>();

        public string Model
        {
            get { return EvaluateNA(_model); }
            set { _model = value; }
        }

        public string BuildNo
        {
            get { return EvaluateNA(_buildNo); }
            set { _buildNo = value; }
        }

        public string OS
        {
            get { return EvaluateNA(_os); }
            set { _os = value; }
        }

        public string Processor
        {
            get { return EvaluateNA(_processor); }
            set { _processor = value; }
        }

        public string Architecture
        {
            get { return EvaluateNA(_architecture); }
            set { _architecture = value; }
        }

        public string Bios
        {
            get { return EvaluateNA(_bios); }
            set { _bios = value; }
        }

        /// <summary>
        /// Left unset it stays default(DateTime), which equals DateTime.MinValue, so
        /// BiosReleaseDateStr returns NA.
        /// </summary>
        public DateTime BiosReleaseDate { get; set; }

        public string BiosReleaseDateStr
        {
            get
            {
                if (BiosReleaseDate == DateTime.MinValue)
                {
                    return NA;
                }
                // ToShortDateString follows the current culture, so the same date can print
                // differently under another culture.
                return BiosReleaseDate.ToShortDateString();
            }
        }

        public string RAMStr
        {
            get
            {
                // The total is recomputed from the RAM list on every read. For example, entries
                // 2147483648 and 2147483648 give 4294967296 for FormatBytes. An empty list, or
                // entries summing to zero, gives NA.
                long totalram = 0;
                foreach (long ram in RAM)
                {
                    totalram += ram;
                }
                if (totalram == 0)
                {
                    return NA;
                }
                return FormatBytes(totalram);
            }
        }

        public string SystemDrive
        {
            get { return EvaluateNA(_systemDrive); }
            set { _systemDrive = value; }
        }

        public long SystemDriveUsedSpace { get; set; }

        /// <summary>
        /// Unlike RAMStr, the used and free space strings have no zero check, so an unset 0 goes to
        /// FormatBytes instead of becoming NA.
        /// </summary>
        public string SystemDriveUsedSpaceStr
        {
            get { return FormatBytes(SystemDriveUsedSpace); }
        }

        public long SystemDriveFreeSpace { get; set; }

        public string SystemDriveFreeSpaceStr
        {
            get { return FormatBytes(SystemDriveFreeSpace); }
        }

        /// <summary>
        /// These three skip EvaluateNA, so an unset value reads as null.
        /// </summary>
        public string Username { get; set; }
        public string Password { get; set; }
        public string Notes { get; set; }
    }
}
