/*
 * Stores endpoint control alerts and answers the alert queries built on them. Writes go through
 * the BaseRepoEF Add overloads, and every query here starts from GetAllAsQueryable. Both contexts
 * are set once, in the constructor, and every later call in this class uses them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;
using LANDETRO.SEP.Store.Repo.Context.EndPointControl;

namespace LANDETRO.SEP.Store.Repo.Repository
{
    /// <summary>
    /// Endpoint control alerts: reads go through the mirror context and writes through the principal context.
    /// </summary>
    public class EndPointControlAlertsLocalDBRepo : BaseRepoEF<EndPointControlAlert, BaseEndPointControlDbContext>, IEndPointControlAlertsRepo
    {
        public EndPointControlAlertsLocalDBRepo(string readOnlyConnString, string writeConnString)
        {
            // These two base context slots are assigned here and nowhere else in this class, so
            // each instance keeps the two connections it was built with.
            ROAVContext = new EndPointControlMirrorContext(readOnlyConnString);
            WOAVContext = new EndPointControlPrincipalContext(writeConnString);
        }

        public void Add(Entry entry)
        {
            // The as cast turns an entry of another type into null, and that null is handed to the
            // base Add.
            base.Add(entry as EndPointControlAlert);
        }

        public void Add(List<Entry> entries)
        {
            // Cast throws InvalidCastException for any entry that isn't an EndPointControlAlert,
            // and ToList finishes before base.Add runs, so a mixed list adds nothing.
            base.Add(entries.Cast<EndPointControlAlert>().ToList());
        }

        public Entry Get(int id)
        {
            return base.Get(id);
        }

        public IEnumerable<Entry> GetAll()
        {
            return base.GetAll();
        }

        public void Cleanup(int recordsToDelete)
        {
            // The table name is passed as text to the base delete helpers, so it has to match the
            // name of the table that holds the alerts.
            DeleteOldest("EndPointControlAlerts", recordsToDelete);
        }

        public void Cleanup(DateTime recordsOlderThan)
        {
            DeleteOlderThan("EndPointControlAlerts", recordsOlderThan);
        }

        public int GetRecordCount()
        {
            return Count();
        }

        public void StoreEndPointControlAlert(EndPointControlAlert alert)
        {
            // Unlike Add(Entry), this refuses a null alert before it reaches the base Add.
            if (alert == null)
            {
                throw new ArgumentNullException("alert", "The endpoint control alert is null and can't be stored in local db.");
            }

            Add(alert);
        }

        public List<EndPointControlAlert> GetEndPointControlAlerts()
        {
            return GetAllAsQueryable().ToList();
        }

        /// <summary>
        /// Every alert type is listed, with 0 for a type that has no alerts.
        /// </summary>
        public Dictionary<EndPointAlertType, int> GetAlertTypesCount()
        {
            // Grouping happens in the query, so only types that occur get a key: alerts of types
            // A, A and B give A = 2 and B = 1 before the loop adds the missing types.
            var data = GetAllAsQueryable()
                .GroupBy(alert => alert.AlertType)
                .ToDictionary(group => group.Key, group => group.Count());

            foreach (EndPointAlertType type in Enum.GetValues(typeof(EndPointAlertType)))
            {
                if (!data.ContainsKey(type))
                {
                    data.Add(type, 0);
                }
            }

            return data;
        }

        public Dictionary<EndPointAlertType, List<EndPointControlAlert>> GetAlertsByType()
        {
            // ToList loads every alert first, so the grouping into lists runs in memory; a type
            // with no alerts has no key here.
            return GetAllAsQueryable().ToList()
                .GroupBy(alert => alert.AlertType)
                .ToDictionary(group => group.Key, group => group.ToList());
        }
    }
}
