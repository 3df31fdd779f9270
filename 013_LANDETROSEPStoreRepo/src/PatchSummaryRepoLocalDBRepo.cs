/*
 * Stores and reads per-device patch summary records by wrapping a generic Entity Framework
 * repository, which is given a mirror context for reads and a principal context for writes. Single
 * entries are upserted: a record with the same Date and DeviceName is overwritten in place,
 * otherwise a new row is inserted. Generic Entry objects are cast to PatchDeviceSummary before
 * they reach the base repository. Maintenance methods delete rows by count, by age or by device
 * name.
 */
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Repo.Context.PatchManagement;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Linq;



namespace LANDETRO.SEP.Store.Repo
{
    public class PatchSummaryRepoLocalDBRepo : BaseRepoEF<PatchDeviceSummary, BasePatchManagementDbContext>, IPatchSummaryReportingRepo
    {

        #region Constructors

        /// <summary>
        /// The mirror context is stored as the read context and the principal context as the write
        /// context, so the caller decides which databases they point at.
        /// </summary>
        public PatchSummaryRepoLocalDBRepo(PatchMirrorContext mirrorContext, PatchPrincipalContext principalContext)
        {
            ROAVContext = mirrorContext;
            WOAVContext = principalContext;
        }

        /// <summary>
        /// Both contexts get the same connection string but are still two separate context
        /// instances.
        /// </summary>
        public PatchSummaryRepoLocalDBRepo(string connString)
        {
            ROAVContext = new PatchMirrorContext(connString);
            WOAVContext = new PatchPrincipalContext(connString);
        }

        public PatchSummaryRepoLocalDBRepo(string readOnlyConnString, string writeConnString)
        {
            ROAVContext = new PatchMirrorContext(readOnlyConnString);
            WOAVContext = new PatchPrincipalContext(writeConnString);
        }

        #endregion

        public List<PatchDeviceSummary> GetPatchDevicesSummary()
        {
            return base.GetAll().ToList();
        }


        /// <summary>
        /// Cast throws InvalidCastException if any entry is not a PatchDeviceSummary, and in that
        /// case nothing is added; the list is inserted as is, without the Date and DeviceName
        /// matching that the single-entry overload does.
        /// </summary>
        public void Add(List<Entry> entries)
        {
            base.Add(entries.Cast<PatchDeviceSummary>().ToList());
        }


        /// <summary>
        /// Update returns false when no row has the same Date and DeviceName, and only then is the
        /// entry inserted, so repeated calls with the same key keep one row.
        /// </summary>
        public void Add(Entry entry)
        {
            if (!Update(entry as PatchDeviceSummary))
                base.Add(entry as PatchDeviceSummary);
        }



        public Entry Get(int id)
        {
            return base.Get(id);
        }


        public IEnumerable<Entry> GetAll()
        {
            return base.GetAll();
        }

        public DateTime GetLastPatchSummaryDate()
        {
            // Queries the mirror context directly and takes the row with the latest Date; with an
            // empty table FirstOrDefault yields null, which becomes DateTime.MinValue.
            PatchDeviceSummary patchDevSummary = ROAVContext.PatchDeviceSummaries.OrderByDescending(item => item.Date).FirstOrDefault();

            if (patchDevSummary == null)
                return DateTime.MinValue;
            else
                return patchDevSummary.Date;
        }
        /// <summary>
        /// Update the patch summary present in local DB only if it is present
        /// else returns false
        /// </summary>
        /// <param name="patchSummary">The Patch Summary to update</param>
        /// <returns>returns true if updated otherwise false</returns>
        private bool Update(PatchDeviceSummary patchSummary)
        {
            bool found = true;
            PatchDeviceSummary summary = null;
            try
            {
                // Any exception from the lookup is passed on to the caller, so a failed lookup
                // never falls through to inserting a new row.
                summary = Find(item => item.Date == patchSummary.Date && item.DeviceName == patchSummary.DeviceName);
            }
            catch (Exception)
            {
                throw;
            }

            if (summary == null)
            {
                found = false;
            }
            else
            {
                // Copying the stored Id onto the incoming object makes the update overwrite the
                // existing row instead of creating a second one.
                patchSummary.Id = summary.Id;
                this.Update(patchSummary, summary.Id);
            }
            return found;
        }

        public void Cleanup(int recordsToDelete)
        {
            // The table name is passed as a plain string and must match the mapped table of
            // PatchDeviceSummary.
            base.DeleteOldest("PatchDeviceSummaries", recordsToDelete);
        }

        public void Cleanup(DateTime recordsOlderThan)
        {
            base.DeleteOlderThan("PatchDeviceSummaries", recordsOlderThan);
        }

        public int GetRecordCount()
        {
            return base.Count();
        }

        public void Cleanup(List<String> unmanagedDevices)
        {
            var tableName = "PatchDeviceSummaries";
            // An empty list returns early, which avoids building an empty "IN ()" clause that SQL
            // Server would reject.
            if (unmanagedDevices.Count > 0)
            {
                // Each device name becomes its own SQL parameter, and a null name is sent as an
                // empty string. For ["PC1", "PC2"] the statement is "DELETE FROM
                // dbo.PatchDeviceSummaries WHERE DeviceName IN (@p0,@p1)".
                var parameters = unmanagedDevices.Select((d, i) => new SqlParameter($"@p{i}", d ?? string.Empty)).ToArray();
                var devicesToDelete = string.Join(",", parameters.Select(p => p.ParameterName));
                var deleteExpression = $"DELETE FROM dbo.{tableName} WHERE DeviceName IN ({devicesToDelete})";

                ExecuteSqlCommand(deleteExpression, EntityState.Deleted, parameters);

            }
        }

        public List<String> GetDistinctHostNames()
        {
            // ToList runs the query before Distinct, so the case-insensitive comparer is applied
            // in memory rather than in SQL. For "PC1" and "pc1" only the first one returned is
            // kept.
            return GetAllAsQueryable().Select(pi => pi.DeviceName).ToList().Distinct(StringComparer.InvariantCultureIgnoreCase).ToList();
        }
    }
}
