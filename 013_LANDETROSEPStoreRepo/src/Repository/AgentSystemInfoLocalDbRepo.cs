/*
 * Keeps one hardware and system record per agent host and reads it back with its related memory,
 * network adapter, processor, logical disk and user profile data eager-loaded. Storing a host's
 * info replaces the old record: the existing one is deleted and the new one is added. Host lookups
 * ignore case and fall back to the operating system's computer name. Timestamp updates mark the
 * matching records as modified on the write context and save them in one call. Reporting builds a
 * LINQ expression tree that joins one timestamp-range predicate per date filter with AndAlso,
 * optionally limited to a list of host names.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using LANDETRO.SEP.Store.Base.Data;
using LANDETRO.SEP.Store.Repo.Context.AgentSystemInfo;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Base.Utility;

namespace LANDETRO.SEP.Store.Repo.Repository
{
    /// <summary>
    /// Repo for local database contains 'hardware summary' and 'logical disk summary'
    /// </summary>
    public class AgentSystemInfoLocalDbRepo : BaseRepoEF<AgentSystemInfo, BaseAgentSystemInfoDbContext>, IAgentSystemInfoRepo
    {

        #region Constructors

        /// <summary>
        /// Reads go through the mirror context and writes through the principal context.
        /// </summary>
        public AgentSystemInfoLocalDbRepo(AgentSystemInfoMirrorContext mirrorContext, AgentSystemInfoPrincipalContext principalContext)
        {
            ROAVContext = mirrorContext;
            WOAVContext = principalContext;
        }

        public AgentSystemInfoLocalDbRepo(string connString)
        {
            ROAVContext = new AgentSystemInfoMirrorContext(connString);
            WOAVContext = new AgentSystemInfoPrincipalContext(connString);
        }

        public AgentSystemInfoLocalDbRepo(string readOnlyConnString, string writeConnString)
        {
            ROAVContext = new AgentSystemInfoMirrorContext(readOnlyConnString);
            WOAVContext = new AgentSystemInfoPrincipalContext(writeConnString);
        }

        #endregion

        /// <summary>
        /// Navigation paths that are eager-loaded by most lookups here.
        /// "NetworkAdapterConfiguration.IpAddress" also pulls in the adapter configurations along
        /// its path.
        /// </summary>
        private static string[] EAGER_LOADED_INFO = new string[]{
                "PhysicalMemory",
                "NetworkAdapterConfiguration",
                "NetworkAdapterConfiguration.IpAddress",
                "Processors",
                "LogicalDisk",
                "UserProfile"
        };

        public void StoreAgentSystemInfo(AgentSystemInfo systemInfo)
        {
            // The old record is loaded with its related collections before it is deleted. The new
            // object is then always added, so a host never keeps two records through this method.
            AgentSystemInfo old = this.FindForModification(info => info.HostName.Equals(systemInfo.HostName, StringComparison.InvariantCultureIgnoreCase), EAGER_LOADED_INFO);
            if (old != null)
                this.Delete(old);
            this.Add(systemInfo);
        }

        public AgentSystemInfo GetAgentSystemInfo(string hostName)
        {
            // The host name is tried first. Only when it finds nothing is OperatingSystem.CSName
            // tried with the same case-insensitive comparison.
            AgentSystemInfo info = Find(i => i.HostName.Equals(hostName, StringComparison.InvariantCultureIgnoreCase), EAGER_LOADED_INFO);
            if (info == null)
                info = Find(i => i.OperatingSystem.CSName.Equals(hostName, StringComparison.InvariantCultureIgnoreCase), EAGER_LOADED_INFO);
            return info;
        }

        /// <summary>
        /// A null list returns null, not an empty list. Otherwise the result has one element per
        /// input name in the same order, with null for any host that matched nothing and repeated
        /// entries for repeated names.
        /// </summary>
        public List<AgentSystemInfo> GetAgentSystemInfo(List<string> hostNames)
        {
            if (hostNames == null)
                return null;

            List<AgentSystemInfo> agentSystemInfos = new List<AgentSystemInfo>();
            hostNames.ForEach(hostName => agentSystemInfos.Add(GetAgentSystemInfo(hostName)));

            return agentSystemInfos;
        }

        public void UpdateTimestamp(string hostName)
        {
            AgentSystemInfo hw = FindForModification(info => info.HostName.Equals(hostName, StringComparison.InvariantCultureIgnoreCase));
            // Setting the state to Modified makes SaveChanges issue an UPDATE for the record even
            // though no property was changed here. A missing host is skipped, and SaveChanges
            // still runs.
            if (hw != null)
                this.WOAVContext.Entry(hw).State = EntityState.Modified;
            WOAVContext.SaveChanges();
        }

        /// <summary>
        /// Every matching host is marked first and then saved with one SaveChanges, so all the
        /// updates go to the database in a single save.
        /// </summary>
        public void UpdateTimestamp(List<string> hostNames)
        {
            foreach (var hostName in hostNames)
            {
                AgentSystemInfo hw = FindForModification(info => info.HostName.Equals(hostName, StringComparison.InvariantCultureIgnoreCase));
                if (hw != null)
                    this.WOAVContext.Entry(hw).State = EntityState.Modified;
            }
            WOAVContext.SaveChanges();
        }

        public List<String> GetActivelyUpdatedDevices(TimeSpan period)
        {
            // The threshold uses local time. A one-hour period asked for at 10:00 keeps records
            // with a Timestamp of 09:00 or later.
            DateTime threshold = DateTime.Now.Subtract(period);
            return this.FindAll(info => info.Timestamp >= threshold, EAGER_LOADED_INFO)
                .Select(info => info.HostName).ToList();
        }

        #region SEP Data Processing


        public void Add(List<Entry> entries)
        {
            // The cast result is a List<AgentSystemInfo>, not a List<Entry>, so this call goes to
            // an inherited overload and does not recurse into this method; Cast throws if any
            // entry is another type.
            this.Add(entries.Cast<AgentSystemInfo>().ToList());
        }


        public void Add(Entry entry)
        {
            base.Add(entry as AgentSystemInfo);
        }



        public Entry Get(int id)
        {
            return base.Get(id);
        }


        public IEnumerable<Entry> GetAll()
        {
            return base.GetAll();
        }
        #endregion

        #region Maintenance

        public void Cleanup(int recordsToDelete)
        {
        }

        public void Cleanup(DateTime recordsOlderThan)
        {
        }

        public int GetRecordCount()
        {
            return this.Count();
        }


        #endregion

        #region Asset Inventory

        public IEnumerable<AgentSystemInfo> GetAllAgentSystemInfo()
        {
            // Only the navigation path given here is eager-loaded, not the full EAGER_LOADED_INFO
            // set.
            return GetAll("NetworkAdapterConfiguration.IPAddress ").ToList();
        }

        public IEnumerable<AgentSystemInfo> GetAllLogicalDisks()
        {
            return GetAll("LogicalDisk").ToList();
        }
        #endregion

        #region Reporting

        /// <summary>
        /// Returns the agent system infos that match every one of the passed date filters.
        /// If device hostnames are specified, only those devices are returned.
        /// </summary>
        /// <param name="dateFilters">A collection of date filters</param>
        /// <param name="deviceHostNames">An optional collection of device hostnames</param>
        /// <returns>The matching agent system infos, or an empty collection if no date filters are passed</returns>
        public IEnumerable<AgentSystemInfo> GetAgentSystemInfoForReporting(IEnumerable<SearchDateFilter> dateFilters, IEnumerable<string> deviceHostNames)
        {
            // Create the query
            if (dateFilters.Count() > 0)
            {
                // A single parameter expression is shared by every per-filter predicate, so their
                // bodies all refer to the same variable and can be joined into one lambda.
                var param = Expression.Parameter(typeof(AgentSystemInfo), "agentSysInfo");
                // The host names are copied into a list once, so every filter's predicate embeds
                // the same list constant.
                List<string> hostnames = deviceHostNames != null ? deviceHostNames.ToList() : null;
                SearchDateFilter firstDate = dateFilters.ElementAt(0);
                Expression<Func<AgentSystemInfo, bool>> query = Expression.Lambda<Func<AgentSystemInfo, bool>>(ConstructAgentSystemInfoQuery(param, firstDate, hostnames).Body, param);

                // Each later filter is joined with AndAlso, so a record must fall inside every
                // range. For ranges [t1,t3] and [t2,t4] with t1<t2<t3<t4, only timestamps in
                // [t2,t3] match.
                for (int i = 1; i < dateFilters.Count(); ++i)
                {
                    SearchDateFilter date = dateFilters.ElementAt(i);
                    query = query.CombineWithAndAlso(Expression.Lambda<Func<AgentSystemInfo, bool>>(ConstructAgentSystemInfoQuery(param, date, hostnames).Body, param));
                }

                return this.FindAll(query, EAGER_LOADED_INFO);
            }
            return Enumerable.Empty<AgentSystemInfo>();

        }

        /// <summary>
        /// Builds "TimeStamp &gt;= MinDateRange &amp;&amp; TimeStamp &lt;= MaxDateRange", with both
        /// ends inclusive. When the host list is non-empty it also adds
        /// "hostnames.Contains(HostName)", which Entity Framework turns into an IN clause.
        /// </summary>
        private Expression<Func<AgentSystemInfo, bool>> ConstructAgentSystemInfoQuery(ParameterExpression param, SearchDateFilter dateFilter, List<String> hostnames)
        {
            // At the moment the only date that we use it the TimeStamp field
            if (dateFilter.SearchDateField == SearchDateField.TimeStamp)
            {
                // switches used for extensibility if we should ever get more searchable date fields
                switch (dateFilter.SearchDateField)
                {
                    case SearchDateField.TimeStamp:
                        {
                            MemberExpression dateTimePropExp = Expression.PropertyOrField(param, "TimeStamp");
                            Expression minTimeComparissonExp = Expression.GreaterThanOrEqual(dateTimePropExp, Expression.Constant(dateFilter.MinDateRange, typeof(DateTime)));
                            Expression maxTimeComparissonExp = Expression.LessThanOrEqual(dateTimePropExp, Expression.Constant(dateFilter.MaxDateRange, typeof(DateTime)));

                            // Add hostname restrictions (if specified) to the ayers above
                            if (hostnames != null && hostnames.Any())
                            {
                                MemberExpression memberExp = Expression.PropertyOrField(param, "HostName");
                                // The Contains method is found by reflection on List<string> with
                                // a single string argument, so the call node matches what a normal
                                // lambda using hostnames.Contains would compile to.
                                MethodCallExpression methodExp = Expression.Call(Expression.Constant(hostnames), typeof(List<string>).GetMethod("Contains", new Type[] { typeof(string) }), memberExp);
                                return Expression.Lambda<Func<AgentSystemInfo, bool>>(Expression.AndAlso(Expression.AndAlso(minTimeComparissonExp, maxTimeComparissonExp), methodExp), param);
                            }
                            else
                                return Expression.Lambda<Func<AgentSystemInfo, bool>>(Expression.AndAlso(minTimeComparissonExp, maxTimeComparissonExp), param);
                        }
                }
            }
            return null;
        }
        #endregion
    }
}
