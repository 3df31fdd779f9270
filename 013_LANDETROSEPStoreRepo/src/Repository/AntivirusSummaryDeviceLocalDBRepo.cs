/*
 * Keeps at most one antivirus summary per device per calendar day when single entries are added.
 * An entry whose day and device name match a stored row overwrites that row, and any other entry
 * is inserted. Range queries compare only the date part of each summary, so both ends of a range
 * include the whole day. Rows are read through a mirror context and written through a principal
 * context, and old rows are deleted from the AntivirusDeviceSummaries table by age or count.
 */
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Repo.Context.Antivirus;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace LANDETRO.SEP.Store.Repo.Repository
{
    /// <summary>
    /// Inherits from BaseRepoEF
    /// contains implementation IAntivirusDeviceSummaryRepo
    ///
    /// Will be used to communicate with 'AntivirusDeviceSummaries' table
    /// </summary>
    public class AntivirusSummaryDeviceLocalDBRepo : BaseRepoEF<AntivirusDeviceSummary, BaseAntivirusDbContext>, IAntivirusDeviceSummaryRepo
    {
        #region Constructors

        public AntivirusSummaryDeviceLocalDBRepo(string connString)
        {
            ROAVContext = new AVMirrorContext(connString);
            WOAVContext = new AVPrincipalContext(connString);
        }

        public AntivirusSummaryDeviceLocalDBRepo(AVMirrorContext mirrorContext, AVPrincipalContext principalContext)
        {
            ROAVContext = mirrorContext;
            WOAVContext = principalContext;
        }

        public AntivirusSummaryDeviceLocalDBRepo(string readOnlyConnString, string writeConnString)
        {
            ROAVContext = new AVMirrorContext(readOnlyConnString);
            WOAVContext = new AVPrincipalContext(writeConnString);
        }
        #endregion

        /// <summary>
        /// An entry that is not an AntivirusDeviceSummary fails the "as" cast and is ignored
        /// without error.
        /// </summary>
        public void Add(Entry entry)
        {
            AntivirusDeviceSummary deviceSummary = entry as AntivirusDeviceSummary;
            if (deviceSummary != null)
            {
                // TruncateTime drops the time part in SQL, and .Date drops it on the incoming
                // value, so rows match by day. Summaries at 09:00 and 17:00 on the same day for
                // "pc1" and "PC1" end up as one row with the 17:00 values.
                var query = Find(avDeviceSummary =>
                    DbFunctions.TruncateTime(avDeviceSummary.Date) == deviceSummary.Date.Date &&
                    avDeviceSummary.DeviceName.Equals(deviceSummary.DeviceName, StringComparison.OrdinalIgnoreCase)
                );

                if (query == null)
                {
                    base.Add(deviceSummary);
                }
                else
                {
                    // Taking the stored Id makes Update overwrite the existing row of that day
                    // instead of adding a second one.
                    deviceSummary.Id = query.Id;
                    this.Update(deviceSummary, deviceSummary.Id);
                }
            }
        }

        /// <summary>
        /// Unlike the single-entry overload, the list is inserted with no same-day matching, and
        /// Cast throws if any entry is another type.
        /// </summary>
        public void Add(List<Entry> entry)
        {
            base.Add(entry.Cast<AntivirusDeviceSummary>().ToList());
        }

        public void Cleanup(DateTime recordsOlderThan)
        {
            base.DeleteOlderThan("AntivirusDeviceSummaries", recordsOlderThan);
        }

        public void Cleanup(int recordsToDelete)
        {
            base.DeleteOldest("AntivirusDeviceSummaries", recordsToDelete);
        }

        public List<AntivirusDeviceSummary> GetAllAntivirusDeviceSummary(DateTime startDate, DateTime endDate)
        {
            // Both bounds are reduced to whole days and are inclusive: a start of 15:30 on one day
            // and an end of 08:00 on a later day return every row from the first day through the
            // whole last day.
            return base.FindAll(avSummary => DbFunctions.TruncateTime(avSummary.Date) >= startDate.Date && DbFunctions.TruncateTime(avSummary.Date) <= endDate.Date).ToList();
        }

        public List<AntivirusDeviceSummary> GetAntivirusDeviceSummary(DateTime startDate, DateTime endDate, string deviceName)
        {
            // The same whole-day inclusive range as above, limited to one device name compared
            // ignoring case.
            return FindAll(avSummary => avSummary.DeviceName.Equals(deviceName, StringComparison.OrdinalIgnoreCase) &&
                                        DbFunctions.TruncateTime(avSummary.Date) >= startDate.Date &&
                                        DbFunctions.TruncateTime(avSummary.Date) <= endDate.Date).ToList();
        }

        public int GetRecordCount()
        {
            return Count();
        }

        public Entry Get(int id)
        {
            return base.Get(id);
        }


        public IEnumerable<Entry> GetAll()
        {
            return base.GetAll();
        }

        public DateTime GetLastAntivirusSummaryDate()
        {
            // The newest row is chosen by full Date and time, but only its date part is returned.
            // With no rows, DateTime.MinValue converted to universal time is returned.
            var antivirusDevSummary = this.GetAllAsQueryable().OrderByDescending(element => element.Date).FirstOrDefault();
            if (antivirusDevSummary == null)
            {
                return DateTime.MinValue.ToUniversalTime();
            }

            return antivirusDevSummary.Date.Date;
        }
    }
}
