using System;
using System.Collections.Generic;
using LANDETRO.SEP.Store.Base;

namespace LANDETRO.SEP.Store.Repo
{
    /// <summary>
    /// Contract for per-device antivirus summaries within a date range. It is either filtered to
    /// one device name or covers all devices. GetLastAntivirusSummaryDate returns the newest stored
    /// summary date.
    /// </summary>
    public interface IAntivirusDeviceSummaryRepo : IBaseRepo 
    {
        /// <summary>
        ///  Gets the information about the antivirus entries on all devices
        /// </summary>
        /// <param name="startDate">Start date</param>
        /// <param name="endDate">End date</param>
        /// <returns> A list of all antivirus entries</returns>
        List<AntivirusDeviceSummary> GetAntivirusDeviceSummary(DateTime startDate, DateTime endDate, string deviceName);

        /// <summary>
        /// Same date range as GetAntivirusDeviceSummary, but with no device filter, so every device
        /// is included.
        /// </summary>
        List<AntivirusDeviceSummary> GetAllAntivirusDeviceSummary(DateTime startDate, DateTime endDate);

        /// <summary>
        /// Returns a non-nullable DateTime, so a caller cannot get null back when nothing is
        /// stored. It should check for a default value instead.
        /// </summary>
        DateTime GetLastAntivirusSummaryDate();
    }
}
