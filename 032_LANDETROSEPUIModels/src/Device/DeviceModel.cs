/*
 * Extends the device summary with tab permissions, a description, seen and logon details, group
 * and controller fields, and an overview tab object. The times are turned into text through
 * GetTimeSpanAgo when read.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Device
{
    [ExcludeFromCodeCoverage]
    public class DeviceModel : DeviceSummaryModel
    {
        public bool UserAllowedToViewPatchTab { get; set; }
        public bool UserAllowedToViewAVTab { get; set; }
        public bool UserAllowedToViewECTab { get; set; }

        public string Description { get; set; }
        public DateTime LastSeen { get; set; }

        /// <summary>
        /// Hides the settable LastSeenStr of DeviceSummaryModel. Code typed as DeviceModel reads
        /// this computed text, while code typed as the base class reads the stored one.
        /// </summary>
        public string LastSeenStr
        {
            get { return GetTimeSpanAgo(LastSeen); }
        }

        public string LastLoggedOnUser { get; set; }
        public DateTime LastLogon { get; set; }

        public string LastLogonStr
        {
            get { return GetTimeSpanAgo(LastLogon); }
        }

        public string Group { get; set; }
        public string GroupGuid { get; set; }
        public string ControllerIPAddress { get; set; }
        public string ControllerHostName { get; set; }
        /// <summary>
        /// This is the overview model from the Device namespace, not the Page one, and it is
        /// created with the instance.
        /// </summary>
        public DeviceCardOverviewTabModel OverviewTab = new DeviceCardOverviewTabModel();
    }
}
