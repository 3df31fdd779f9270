/*
 * Stores and reports device access alerts through a base EF repository that reads through
 * ROAVContext and writes through WOAVContext. The mirror context is always assigned to ROAVContext
 * and the principal context to WOAVContext, whether both come from one connection string, from two
 * strings or as prebuilt objects. The Entry-typed interface methods cast to DeviceAccessAlert and
 * hand off to the base class. The counting and summary queries skip alerts whose Hide flag is
 * true, and HideDeviceAlert sets that flag, so hidden alerts stay stored but drop out of every
 * report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;
using LANDETRO.SEP.Store.Repo.Context.EndPointControl;

namespace LANDETRO.SEP.Store.Repo.Repository
{
    public class EndPointControlDvcAccessLocalDBRepo : BaseRepoEF<DeviceAccessAlert, BaseEndPointControlDbContext>, IEndPointControlDvcAcccessRepo
    {
        public EndPointControlDvcAccessLocalDBRepo( string connString)
        {
            ROAVContext = new EndPointControlMirrorContext(connString);
            WOAVContext = new EndPointControlPrincipalContext(connString);
        }

        public EndPointControlDvcAccessLocalDBRepo(EndPointControlMirrorContext mirrorContext, EndPointControlPrincipalContext principalContext)
        {
            ROAVContext = mirrorContext;
            WOAVContext = principalContext;
        }

        public EndPointControlDvcAccessLocalDBRepo( string readOnlyConnString, string writeConnString)
        {
            ROAVContext = new EndPointControlMirrorContext(readOnlyConnString);
            WOAVContext = new EndPointControlPrincipalContext(writeConnString);
        }

        public void Add(Entry entry)
        {
            // An Entry that is not a DeviceAccessAlert reaches base.Add as null.
            base.Add(entry as DeviceAccessAlert);
        }

        public IEnumerable<Entry> GetAll()
        {
            return base.GetAll();
        }

        public Entry Get(int id)
        {
            return base.Get(id);
        }

        public void Add(List<Entry> entries)
        {
            // Cast fails on the first element that is not a DeviceAccessAlert, and ToList runs it
            // over the whole list before base.Add is called, so a bad element stops the whole
            // batch.
            base.Add(entries.Cast<DeviceAccessAlert>().ToList());
        }

        public void Cleanup(int recordsToDelete)
        {
            // The table name passed here has to match the alerts table for the base delete to hit
            // the right rows.
            DeleteOldest( "DeviceAccessAlerts",recordsToDelete);
        }

        public void Cleanup(DateTime recordsOlderThan)
        {
            DeleteOlderThan( "DeviceAccessAlerts", recordsOlderThan);
        }

        public int GetRecordCount()
        {
            return Count();
        }

        public void StoreDeviceAccessEntry(DeviceAccessAlert entry)
        {
            if (entry == null)
            {
                throw new ArgumentNullException("entry", "The device access entry is null and can't be stored in local db.");
            }

            // An unset Date is filled from Timestamp, so stored alerts always carry a date.
            if ( entry.Date == DateTime.MinValue)
            {
                entry.Date = entry.Timestamp;
            }

            Add(entry);
        }

        public Dictionary<AccessStatus, int> GetAccessAlertCount()
        {
            // Hide being null counts as visible, the same as false; ToDictionary runs the query,
            // and the loop below then adds missing statuses, so with three Allow alerts and
            // nothing else every other AccessStatus maps to 0.
            var data = GetAllAsQueryable()
                .Where(p => !p.Hide.HasValue || !p.Hide.Value)
                    .GroupBy(entry => entry.Status)
                    .ToDictionary(entry => entry.Key, entry => entry.Count());

            // Get all enum values
            var enumVals = Enum.GetValues(typeof(AccessStatus));
            foreach (AccessStatus val in enumVals)
            {
                // If no alerts with this status exist, add a default value
                if (!data.ContainsKey(val))
                {
                    data.Add(val, 0);
                }
            }
            return data;
        }

        public Dictionary<DeviceCategory, int> GetDeviceUsageCount()
        {
            // Same pattern as the status count, keyed by device category, so every DeviceCategory
            // value is present in the result, with 0 where no visible alert uses it.
            var data = GetAllAsQueryable()
                .Where(p => !p.Hide.HasValue || !p.Hide.Value)
                    .GroupBy(entry => entry.Device)
                    .ToDictionary(entry => entry.Key, entry => entry.Count());
               

            var enumVals = Enum.GetValues(typeof(DeviceCategory));
            foreach (DeviceCategory val in enumVals)
            {
                if (!data.ContainsKey(val))
                {
                    data.Add(val, 0);
                }
            }
            return data;
        }

        public List<DeviceAlertSummary> GetDeviceAlertSummary(DateTime fromDate, DateTime toDate)
        {
            IQueryable<DeviceAccessAlert> query = GetAllAsQueryable().Where(p => !p.Hide.HasValue || !p.Hide.Value);
            if (query == null)
            {
                return null;
            }

            // All visible alerts are loaded here, so the date filter and grouping below run in
            // memory on Timestamp.Date.
            var queryResult = query.ToList();
            if (queryResult == null)
            {
                return null;
            }

            // The range is inclusive by calendar day and ignores time, so a fromDate of day 5 at
            // 14:00 still takes an alert from day 5 at 09:00; days without alerts get no summary,
            // and only Allow and Block are counted.
            return queryResult.Where(p => p.Timestamp.Date >= fromDate.Date && p.Timestamp.Date <= toDate.Date).GroupBy(p => p.Timestamp.Date).Select(c => new DeviceAlertSummary()
            {
                Date = c.Key,
                TotalAllowed = c.Where(s => s.Status == AccessStatus.Allow).Count(),
                TotalBlocked = c.Where(s => s.Status == AccessStatus.Block).Count()
            }).ToList();

        }

        public void HideDeviceAlert(List<int> deviceIds)
        {
           // The ids are matched against alert Id; each one is looked up and updated on its own,
           // and ids with no matching alert are skipped.
           deviceIds.ForEach(p=>
           {
               var entry = this.FindForModification(d => d.Id == p);
               if(entry != null)
               {
                   entry.Hide = true;
                   this.Update(entry, p);
               }
               
           });
        }
    }
}
