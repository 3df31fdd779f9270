/*
 * Gathers what the antivirus threats table shows: its rows, exclusions, last scan and definition
 * update times, and policy and service flags. The two time strings are not stored; each read
 * passes the nullable date to the inherited GetTimeSpanAgo.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using LANDETRO.SEP.UI.Models.Group.Policies;

namespace LANDETRO.SEP.UI.Models.Dashboard.AntiVirus
{
    [ExcludeFromCodeCoverage]
    public class AVDashboardThreatsTableModel : BaseReturnModel
    {
        public DateTime? LastDefinitionUpdate;
        public DateTime? LastScan;

        public string LastScanStr { get { return GetTimeSpanAgo(LastScan); } }
        public string LastDefinitionUpdateStr { get { return GetTimeSpanAgo(LastDefinitionUpdate); } }

        /// <summary>
        /// A new instance reports the policy on but the group policy and the service off until the
        /// builder sets them.
        /// </summary>
        public bool PolicyEnabled = true;
        public bool GroupPolicyEnabled = false;
        public bool ServiceEnabled = false;
        public List<AVDashboardRowModel> TableThreatsRows = new List<AVDashboardRowModel>();

        public List<ExclusionListModel> ExclustionList = new List<ExclusionListModel>();
    }
}
