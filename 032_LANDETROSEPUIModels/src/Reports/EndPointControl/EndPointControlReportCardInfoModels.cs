/*
 * Report card settings models for endpoint control reports on hardware devices and encryption
 * alerts, each adding scope to ReportCardInfoModel: group pairs, plain group strings or device
 * names, plus device category and access control type where a report uses them. Each model has an
 * empty constructor and a copy constructor that takes the base settings from an existing card. The
 * list properties use initializers, which run before the base constructor, so the lists are
 * non-null after either constructor. HardwareDeviceUsageSummaryInfoModel assigns its list in both
 * constructor bodies instead, with the same result.
 */
using LANDETRO.SEP.UI.Models.Group.Policies;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Reports.EndPointControl
{
    // Hardware devices with group break-down
    [ExcludeFromCodeCoverage]
    public class AllHardwareDvcsByGrpCardInfoModel : ReportCardInfoModel
    {
        public AllHardwareDvcsByGrpCardInfoModel(ReportCardInfoModel model)
            : base(model)
        {
        }

        public AllHardwareDvcsByGrpCardInfoModel()
        {
        }

        /// <summary>
        /// Not taken from the source card by the copy constructor, so it starts at its type's
        /// default and must be set explicitly.
        /// </summary>
        public AccessControlType AccessControlType { get; set; }
        public List<Tuple<string, string>> Groups { get; set; } = new List<Tuple<string, string>>();
    }

    // Hardware devices with device break-down
    [ExcludeFromCodeCoverage]
    public class AllHardwareDevicesByDeviceInfoModel : ReportCardInfoModel
    {
        public AllHardwareDevicesByDeviceInfoModel(ReportCardInfoModel model)
            : base(model)
        {
            // no specific group list needed
        }

        public AllHardwareDevicesByDeviceInfoModel()
        {
            // no specific group list needed
        }

        /// <summary>
        /// Kept apart from the base DeviceNames list, which is the one the copy constructor fills
        /// from the source card.
        /// </summary>
        public List<string> Devices { get; set; } = new List<string>();
    }

    // Encryption alerts with device break-down
    [ExcludeFromCodeCoverage]
    public class EncryptionAlertsByDevCardInfoModel : ReportCardInfoModel
    {
        public EncryptionAlertsByDevCardInfoModel(ReportCardInfoModel model)
            : base(model)
        {
            // no specific group list needed
        }

        public EncryptionAlertsByDevCardInfoModel()
        {
        }

        public List<string> Devices { get; set; } = new List<string>();
    }

    // Encryption alerts with group break-down
    [ExcludeFromCodeCoverage]
    public class EncryptionAlertsAttachedToGroupCardInfoModel : ReportCardInfoModel
    {
        public EncryptionAlertsAttachedToGroupCardInfoModel(ReportCardInfoModel model)
            : base(model)
        {
            // no specific group list needed
        }

        public EncryptionAlertsAttachedToGroupCardInfoModel()
        {
            // no specific group list needed
        }

        public List<Tuple<string, string>> Groups { get; set; } = new List<Tuple<string, string>>();
    }

    // Hardware device usage with group break-down
    [ExcludeFromCodeCoverage]
    public class HardwareDeviceUsageInGroupCardInfoModel : ReportCardInfoModel
    {
        public HardwareDeviceUsageInGroupCardInfoModel()
        {
            // no specific group list needed
        }

        public HardwareDeviceUsageInGroupCardInfoModel(ReportCardInfoModel model)
            : base(model)
        {
        }

        /// <summary>
        /// Both constructors, including the copy one, leave DeviceCategory and AccessControlType at
        /// their defaults.
        /// </summary>
        public DeviceCategory DeviceCategory { get; set; }
        public AccessControlType AccessControlType { get; set; }
        /// <summary>
        /// Unlike the other group-scoped cards, this holds plain strings rather than pairs.
        /// </summary>
        public List<string> Groups { get; set; } = new List<string>();
    }

    // Hardware device usage with group break-down
    [ExcludeFromCodeCoverage]
    public class HardwareDeviceUsageSummaryInfoModel : ReportCardInfoModel
    {
        public HardwareDeviceUsageSummaryInfoModel(ReportCardInfoModel model)
            : base(model)
        {
            // The property has no initializer, so each constructor must assign it; without this
            // line the copy path would leave it null.
            Groups = new List<Tuple<string, string>>();
        }

        public HardwareDeviceUsageSummaryInfoModel()
        {
            Groups = new List<Tuple<string, string>>();
        }

        public List<Tuple<string, string>> Groups { get; set; }
    }
}
