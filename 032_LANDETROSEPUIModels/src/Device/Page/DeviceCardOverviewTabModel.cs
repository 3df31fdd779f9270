/*
 * Holds the string properties for the device card's overview: captions for the device facts, and
 * texts for credentials, messaging, power, removal and notes. Inside this namespace, this is the
 * class that DeviceCardPageModel.OverviewTab uses, not the Device overview model that holds the
 * values.
 */
using System.Diagnostics.CodeAnalysis;
using LANDETRO.SEP.UI.Localization;

namespace LANDETRO.SEP.UI.Models.Device.Page
{
    /// <summary>
    /// Model used by device card, OverviewTab subcontroller/view
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DeviceCardOverviewTabModel : LocalizableModel
    {
        public string Type { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string OS { get; set; }
        public string BuildNo { get; set; }
        /// <summary>
        /// These are spelled BIOS and BIOSDate here, while the Device overview model uses Bios and
        /// BiosReleaseDateStr.
        /// </summary>
        public string BIOS { get; set; }
        public string BIOSDate { get; set; }
        public string RAM { get; set; }
        public string SystemDrive { get; set; }
        public string StorageCapacity { get; set; }
        public string NetworkCards { get; set; }
        public string Processor { get; set; }
        public string Architecture { get; set; }
        public string LoginCredentials { get; set; }
        public string SetCredentialsBtn { get; set; }
        /// <summary>
        /// Username and Password here are strings of this class and are independent of the
        /// same-named data on the Device overview model.
        /// </summary>
        public string Username { get; set; }
        public string Password { get; set; }
        public string SaveBtn { get; set; }
        public string CancelBtn { get; set; }
        public string ClearBtn { get; set; }
        public string MessageDevice { get; set; }
        public string MessageBtn { get; set; }
        public string PowerOptions { get; set; }
        public string RebootBtn { get; set; }
        public string RemoveDevice { get; set; }
        public string RemoveBtn { get; set; }
        public string Notes { get; set; }
        public string Shutdown { get; set; }
    }
}
