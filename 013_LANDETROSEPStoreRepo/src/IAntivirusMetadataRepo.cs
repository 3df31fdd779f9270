using System;
using System.Collections.Generic;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Base.Data;

namespace LANDETRO.SEP.Store.Repo
{
    /// <summary>
    /// Provides access to the repository of antivirus metadata entries
    /// </summary>
    /// <remarks>Entries stored in antivirus metadata contain information about antivirus sub-systems. They include the last database update date, last scan date and antivirus version. On the server, this information points to the state of the Daldario sub-system. For devices, it points to the state of the LANDETRO agent on that particular device.</remarks>
    public interface IAntivirusMetadataRepo : IBaseRepo
    {
        /// <summary>
        /// Updates the timestamp corresponding to a certain date type
        /// </summary>
        /// <param name="dateType">The type of date to update, such as last scan and last database scan.</param>
        /// <param name="value">The new value</param>
        void UpdateTimestamp(AntivirusDateType dateType, DateTime value, string hostname);

        /// <summary>
        /// Retrieves the antivirus metadata on the last record for a certain device. If no record is found, a new one is created.
        /// </summary>
        /// <param name="hostname">Name of the device</param>
        /// <returns>An antivirus metadata entry representing the last record for a certain device.</returns>
        AntivirusMetadata GetMetaData(string hostname);

        /// <summary>
        /// Retrieves the most recent metadata for all devices from the provided list
        /// </summary>
        /// <param name="hostnames">A list of device names to retrieve data for.</param>
        /// <returns>A list representing the most recent metadata for all devices contained in the input list</returns>
        ICollection<AntivirusMetadata> GetMetaDataForDevices(List<string> hostnames);
    }
}
