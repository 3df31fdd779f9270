/*
 * Stores and queries patch records (PatchInfo) for the patch store through an Entity Framework
 * base repository, with one database context for reads and one for writes. Lookups narrow by
 * hostname, hash, title plus date, or scan, installed and failed date ranges. The reporting
 * queries build a LINQ expression tree per date filter, join them with CombineWithAndAlso over one
 * shared parameter, and run the result as a deferred Queryable.Where. Writes treat hostname plus
 * hash as the natural key: Add updates a matching row first and inserts only when none exists.
 * Cleanup deletes rows by count, age or device list.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Base.Utility;
using LANDETRO.SEP.Store.Repo.Context.PatchManagement;

namespace LANDETRO.SEP.Store.Repo
{
	/// <summary>
	/// Implements IPatchInfoReportingRepo on top of BaseRepoEF, so Find, FindAll, Count, Update,
	/// Delete and the raw SQL helpers all come from the base class and work on PatchInfo.
	/// </summary>
	public class PatchReportingLocalDBRepo : BaseRepoEF<PatchInfo, Context.PatchManagement.BasePatchManagementDbContext>, IPatchInfoReportingRepo
	{
        #region Database query parameters
        /// <summary>
        /// These strings must match PatchInfo member names exactly, because
        /// BuildPatchByStatusExpressions binds them by name with Expression.PropertyOrField at run
        /// time; renaming a property without updating them breaks the reporting queries only when
        /// they are built.
        /// </summary>
        private const string ParamFoundDate = "FoundDate";
        private const string ParamDate = "Date";
        private const string ParamFailedDate = "FailedDate";
        private const string ParamInstalledDate = "InstalledDate";
        private const string ParamScanDate = "ScanDate";
        #endregion
        /// <summary>
        /// Passed with every Logger.Info call in this class as the log category.
        /// </summary>
        private string Category = "StorePatchReportingLocalDBRepo";

        #region Constructors
        /// <summary>
        /// PatchMirrorContext is assigned to ROAVContext and PatchPrincipalContext to WOAVContext;
        /// the other two constructors create the same pair from connection strings.
        /// </summary>
        public PatchReportingLocalDBRepo(PatchMirrorContext mirrorContext, PatchPrincipalContext principalContext)
        {
            ROAVContext = mirrorContext;
            WOAVContext = principalContext;
        }

		/// <summary>
		/// Both contexts get the same connection string, so reads and writes go to one database.
		/// </summary>
		public PatchReportingLocalDBRepo(string connString)
		{
            ROAVContext = new PatchMirrorContext(connString);
            WOAVContext = new PatchPrincipalContext(connString);
		}

        public PatchReportingLocalDBRepo(string readOnlyConnString, string writeConnString)
        {
            ROAVContext = new PatchMirrorContext(readOnlyConnString);
            WOAVContext = new PatchPrincipalContext(writeConnString);
        }
        #endregion

        #region IPatchInfoReportingRepo

        /// <summary>
        /// A null or empty array means no hostname filter, so every record is returned; otherwise
        /// only exact, case-sensitive-in-code hostname matches are kept.
        /// </summary>
        public IEnumerable<PatchInfo> GetPatchesInfo(string[] hostnames)
		{
            return (hostnames != null && hostnames.Length > 0) ? 
                FindAll(patch => hostnames.Contains(patch.Hostname)) : base.GetAll();
		}

        /// <summary>
        /// Both scan date bounds are exclusive here, unlike GetPatchCount: a range from 1 to 5
        /// keeps a ScanDate of 3 but drops 1 and 5. Descriptions is passed as a related set to load
        /// with each record.
        /// </summary>
        public IEnumerable<PatchInfo> GetPatchesInfo(DateTime startScanDate, DateTime endScanDate, PatchStatus patchStatus, string[] hostnames)
        {
            return (hostnames != null && hostnames.Length > 0) ?
                FindAll(patchInfo => hostnames.Contains(patchInfo.Hostname) &&
                    patchInfo.ScanDate > startScanDate && patchInfo.ScanDate < endScanDate &&
                    (int)patchInfo.Status == (int)patchStatus, "Descriptions") :
                FindAll(patchInfo => patchInfo.ScanDate > startScanDate && patchInfo.ScanDate < endScanDate &&
                    (int)patchInfo.Status == (int)patchStatus, "Descriptions");
        }

        /// <summary>
        /// Missing, Ignored and Approved count by ScanDate. Installed counts by InstalledDate and
        /// Failed by FailedDate. Returns -1 for any other status, so callers must not treat the
        /// result as a count without checking.
        /// </summary>
        public int GetPatchCount(DateTime startScanDate, DateTime endScanDate, PatchStatus patchStatus, string[] hostnames)
        {
            // The date column counted depends on the status, so each status picks its own
            // predicate; the two branches differ only in the hostname test.
            if(hostnames != null && hostnames.Length > 0)
            {
                switch(patchStatus)
                {
                    case PatchStatus.Missing:
                    case PatchStatus.Ignored:
                    case PatchStatus.Approved:
                        // Bounds are inclusive here: with a range from 1 to 5, ScanDate values 1
                        // and 5 are both counted.
                        return this.Count(patchInfo => hostnames.Contains(patchInfo.Hostname) &&
                                      patchInfo.ScanDate >= startScanDate && patchInfo.ScanDate <= endScanDate &&
                                      patchInfo.Status == patchStatus);

                    // Installed rows are counted by when they were installed, not when they were
                    // scanned, so a patch scanned before the range but installed inside it is
                    // counted.
                    case PatchStatus.Installed:
                        return this.Count(patchInfo => hostnames.Contains(patchInfo.Hostname) &&
                                      patchInfo.InstalledDate >= startScanDate && patchInfo.InstalledDate <= endScanDate &&
                                      patchInfo.Status == patchStatus);

                    case PatchStatus.Failed:
                        return this.Count(patchInfo => hostnames.Contains(patchInfo.Hostname) &&
                                      patchInfo.FailedDate >= startScanDate && patchInfo.FailedDate <= endScanDate &&
                                      patchInfo.Status == patchStatus);
                }
            }
            else
            {
                switch (patchStatus)
                {
                    case PatchStatus.Missing:
                    case PatchStatus.Ignored:
                    case PatchStatus.Approved:
                        return this.Count(patchInfo => patchInfo.ScanDate >= startScanDate && patchInfo.ScanDate <= endScanDate &&
                                      patchInfo.Status == patchStatus);

                    case PatchStatus.Installed:
                        return this.Count(patchInfo => patchInfo.InstalledDate >= startScanDate && patchInfo.InstalledDate <= endScanDate && 
                                      patchInfo.Status == patchStatus);

                    case PatchStatus.Failed:
                        return this.Count(patchInfo => patchInfo.FailedDate >= startScanDate && patchInfo.FailedDate <= endScanDate &&
                                      patchInfo.Status == patchStatus);
                }
            }
            // Reached only for a status outside the five listed cases, in either branch.
            return -1;
        }

        public IEnumerable<PatchInfo> GetPatchesInfo(DateTime startScanDate, DateTime endScanDate, string[] hostnames)
		{
            return (hostnames != null && hostnames.Length > 0) ?
                FindAll(patchInfo => hostnames.Contains(patchInfo.Hostname) &&
                    patchInfo.ScanDate > startScanDate && patchInfo.ScanDate < endScanDate) :
                FindAll(patchInfo => patchInfo.ScanDate > startScanDate && patchInfo.ScanDate < endScanDate);
		}

        /// <summary>
        /// Records may be stored under the short name or the fully qualified name, so the name is
        /// resolved through DNS and both forms are matched case-insensitively by upper-casing each
        /// side.
        /// </summary>
        public IEnumerable<PatchInfo> GetPatchesInfo(string hostname)
        {
            var hostFQDN = string.Empty;
            try
            {
                // If the lookup throws, hostFQDN stays empty and the match falls back to the given
                // hostname alone.
                hostFQDN = Dns.GetHostEntry(hostname).HostName;
                Logger.Info("GetPatchesInfo [GetHostEntry({0}) => {1}", Category, hostname, hostFQDN);
            }
            catch (Exception ex)
            {
                Logger.Info("GetPatchesInfo [GetHostEntry({0}) => exception: {1}", Category, hostname, ex.ToString());
            }
            return FindAll(patchInfo => patchInfo.Hostname.ToUpper().Equals(hostname.ToUpper()) ||
                patchInfo.Hostname.ToUpper().Equals(hostFQDN.ToUpper()));
        }

        /// <summary>
        /// Any exception from Find is swallowed and reported as null, so callers cannot tell a
        /// failed query from a missing hash.
        /// </summary>
        public PatchInfo GetPatchInfo(string hash)
		{
            PatchInfo patchInfo = null;
			try
			{
                patchInfo = Find(item => item.Hash == hash, "Descriptions");
			}
			catch (Exception)
			{
				patchInfo = null;
			}
            return patchInfo;
		}

		/// <summary>
		/// Title matches ignoring case and the patch date must be equal; First throws on an empty
		/// result, which the catch turns into null.
		/// </summary>
		public PatchInfo GetFirstPatchInfo(PatchSearch patchSearch)
		{
            PatchInfo patchInfo = null;
            try
            {
                IEnumerable<PatchInfo> patchesInfo = FindAll(item => item.Title.Equals(patchSearch.PatchTitle, StringComparison.InvariantCultureIgnoreCase) &&
                    item.Date == patchSearch.PatchDate, "Descriptions");
                patchInfo = patchesInfo.First();
            }
            catch (Exception)
            {
                patchInfo = null;
            }
            return patchInfo;
		}

        /// <summary>
        /// Returns null rather than an empty sequence when the query throws; unlike
        /// GetFirstPatchInfo, Descriptions is not requested here.
        /// </summary>
        public IEnumerable<PatchInfo> GetPatchesInfo(PatchSearch patchSearch)
        {
            IEnumerable<PatchInfo> patchesInfo = null;
            try
            {
                patchesInfo = FindAll(item => item.Title.Equals(patchSearch.PatchTitle, StringComparison.InvariantCultureIgnoreCase) &&
                    item.Date == patchSearch.PatchDate);
            }
            catch (Exception)
            {
                patchesInfo = null;
            }
            return patchesInfo;
        }

		public List<string> GetDistinctHostNames()
		{
		    // The names are pulled into memory with ToList before Distinct, because LINQ to
		    // Entities cannot translate a custom string comparer; so "HostA" and "hosta" collapse
		    // into one entry, keeping the first seen.
		    return GetAllAsQueryable().Select(pi => pi.Hostname).ToList().Distinct(StringComparer.InvariantCultureIgnoreCase).ToList();
		}

		/// <summary>
		/// Throws RecordNotFound when no record matches by hostname and hash.
		/// </summary>
		public void UpdatePatchInfo(PatchInfo patchInfo)
		{
            // Uses the private Update, which locates the row by hostname (ignoring case) and hash
            // and copies its Id onto patchInfo before saving.
            if(!Update(patchInfo))
            {
                throw new SEPStoreException(SEPStoreErrorType.RecordNotFound);
            }
		}

		/// <summary>
		/// Does nothing when no record matches or the lookup throws, so a status change for an
		/// unknown patch is dropped without notice.
		/// </summary>
		public void UpdatePatchStatus(string hostname, PatchStatus status, string hash)
		{
		    PatchInfo patchInfo = null;
			try
			{
				patchInfo = Find(item => item.Hostname.Equals(hostname, StringComparison.InvariantCultureIgnoreCase) && item.Hash == hash);
			}
			catch (Exception)
			{
				patchInfo = null;
			}
			if(patchInfo != null)
			{
				patchInfo.Status = status;
                // Writes the whole loaded entity back, with only Status changed, under its own Id.
                Update(patchInfo, patchInfo.Id);
			}
		}

        /// <summary>
        /// Same as the hash overload, but identifies the patch by hostname, title ignoring case,
        /// and exact patch date.
        /// </summary>
        public void UpdatePatchStatus(string hostname, PatchStatus status, PatchSearch patchSearch)
        {
            PatchInfo patchInfo = null;
            try
            {
                patchInfo = Find(item => item.Hostname.Equals(hostname, StringComparison.InvariantCultureIgnoreCase) && item.Title.Equals(patchSearch.PatchTitle, StringComparison.InvariantCultureIgnoreCase) &&
                    item.Date == patchSearch.PatchDate);
            }
            catch (Exception)
            {
                patchInfo = null;
            }
            if (patchInfo != null)
            {
                patchInfo.Status = status;
                Update(patchInfo, patchInfo.Id);
            }
        }

        /// <summary>
        /// Each hash is looked up on its own; hashes with no record, or whose lookup throws, are
        /// skipped, and the rest are deleted in one Delete call.
        /// </summary>
        public void DeletePatchesInfo(List<string> hash)
        {
            var patchesToDelete = new List<PatchInfo>();
            PatchInfo patchInfo = null;
            hash.ForEach(item => {
                try
                {
                    // FindForModification is used instead of Find so the entity comes back in a
                    // form the later Delete can remove.
                    patchInfo = FindForModification(patch => patch.Hash == item);
                }
                catch (Exception)
                {
                    patchInfo = null;
                }
                if(patchInfo != null)
                {
                    patchesToDelete.Add(patchInfo);
                }
            });
            // Skips the delete and the log line when no hash matched.
            if (patchesToDelete.Count > 0)
            {
                Logger.Info("DeletePatchesInfo: Deleting [{0}] records", Category, patchesToDelete.Count);
                Delete(patchesToDelete);
            }
        }

        public void DeletePatchesInfoForDevice(string device)
        {
            // Removes every record whose hostname equals the device ignoring case, with
            // Descriptions passed alongside for the related rows.
            this.Delete(patches => patches.Hostname.Equals(device, StringComparison.InvariantCultureIgnoreCase), "Descriptions");
        }

        public void Add(List<Entry> patchesInfo)
		{
            // ToList runs the cast over the whole list first, so a non-PatchInfo entry throws
            // InvalidCastException before any record is written.
            var patchInfoList = patchesInfo.Cast<PatchInfo>().ToList();

            patchInfoList.ForEach(item =>
            {
                // Calls the Entry overload below, so each item becomes an update-or-insert.
                Add(item);
            });
		}

        /// <summary>
        /// Upsert by hostname plus hash: the private Update returns false when no row matches, and
        /// only then is the entry inserted as new.
        /// </summary>
        public void Add(Entry entry)
        {
            if (!Update(entry as PatchInfo))
            {
                base.Add(entry as PatchInfo);
            }
        }

        /// <summary>
        /// Public wrapper over the base update by key; UpdatePatchStatus and the private Update
        /// both reach the base through this method.
        /// </summary>
        public void Update(PatchInfo updated, int key)
        {
            base.Update(updated, key);
        }

        /// <summary>
        /// Exposes base lookups typed as Entry to satisfy the interface.
        /// </summary>
        public Entry Get(int id)
        {
            return base.Get(id);
        }

        public IEnumerable<Entry> GetAll()
        {
            return base.GetAll();
        }

        /// <summary>
        /// Accepts any caller-built predicate and hands it to FindAll unchanged.
        /// </summary>
        public IEnumerable<PatchInfo> GetAll(Expression<Func<PatchInfo, bool>> match)
        {
            return FindAll(match);
        }

        /// <summary>
        /// Picks the record for the device with the latest ScanDate and returns that date with its
        /// Version; a device with no records yields null rather than a tuple.
        /// </summary>
        public Tuple<DateTime, string> GetLastScanDateAndVersion(string device)
        {
            PatchInfo patchInfo = null;

            var patchInfosForDevice = FindAll(patch => patch.Hostname.Equals(device, StringComparison.InvariantCultureIgnoreCase));
            var patchInfos = patchInfosForDevice.OrderByDescending(patchA => patchA.ScanDate);

            if (patchInfos.Any())
            {
                patchInfo = patchInfos.First();
            }

            return (patchInfo == null)
                ? null
                : new Tuple<DateTime, string>(patchInfo.ScanDate, patchInfo.Version);
        }

        /// <summary>
        /// An empty filter set returns nothing without touching the database. Otherwise one
        /// predicate is built per date filter, all sharing one parameter so the bodies can be
        /// combined, and the combined predicate is applied to the base query.
        /// </summary>
        public IEnumerable<PatchInfo> GetPatchesByStatusForReporting(IEnumerable<SearchDateFilter> dateFilters, 
            PatchStatus patchStatus, IEnumerable<string> hostnames)
        {
            if (dateFilters.Count() > 0)
            {
                // An empty hostname list makes GetPatchByStatus leave out the hostname condition,
                // so all hosts are included.
                var paramHostname = hostnames.ToList();
                var param = Expression.Parameter(typeof(PatchInfo), "patch");
                var dateFilter = dateFilters.ElementAt(0);
                // The body is rewrapped in a lambda over the shared param, so each filter's body
                // refers to the same parameter object when combined.
                var expr = Expression.Lambda<Func<PatchInfo, bool>>(GetPatchByStatus(param, dateFilter, patchStatus, paramHostname).Body, param);
                for (int index = 1; index < dateFilters.Count(); index++)
                {
                    var dateFilter1 = dateFilters.ElementAt(index);
                    expr = expr.CombineWithAndAlso(Expression.Lambda<Func<PatchInfo, bool>>(GetPatchByStatus(param, dateFilter1, patchStatus, paramHostname).Body, param));
                }
                var query = GetAllAsQueryable().Cast<PatchInfo>();
                // Builds the call Queryable.Where(query, expr) by hand; CreateQuery wraps it
                // without running it, so the SQL executes only when the caller enumerates the
                // result.
                var methodCallExpression = Expression.Call(typeof(Queryable), "Where",
                    new Type[] { query.ElementType },
                    query.Expression, expr
                );
                return query.Provider.CreateQuery<PatchInfo>(methodCallExpression).AsEnumerable();
            }
            return Enumerable.Empty<PatchInfo>();
        }

        /// <summary>
        /// Same pipeline as GetPatchesByStatusForReporting without a status condition, and with the
        /// hostname list widened by DNS so records stored under either name form match.
        /// </summary>
        public IEnumerable<PatchInfo> GetPatchesInfoForReporting(IEnumerable<SearchDateFilter> dateFilters,
            IEnumerable<string> hostnames)
        {
            if (dateFilters.Count() > 0)
            {
                var param = Expression.Parameter(typeof(PatchInfo), "patch");
                var paramHostname = hostnames.ToList();
                foreach (string hostname in hostnames)
                {
                    var hostFQDN = string.Empty;
                    try
                    {
                        hostFQDN = Dns.GetHostEntry(hostname).HostName;
                        Logger.Info("GetPatchesInfoForReporting [GetHostEntry({0}) => {1}", Category, hostname, hostFQDN);
                    }
                    catch (Exception ex)
                    {
                        Logger.Info("GetPatchesInfoForReporting [GetHostEntry({0}) => exception: {1}", Category, hostname, ex.ToString());
                    }
                    // A failed or empty lookup adds nothing, so the original short name still
                    // matches on its own.
                    if (!string.IsNullOrEmpty(hostFQDN))
                    {
                        paramHostname.Add(hostFQDN);
                    }
                }
                var dateFilter = dateFilters.ElementAt(0);
                var expr = Expression.Lambda<Func<PatchInfo, bool>>(GetPatchStatus(param, dateFilter, paramHostname).Body, param);
                for (int index = 1; index < dateFilters.Count(); index++)
                {
                    var dateFilter1 = dateFilters.ElementAt(index);
                    expr = expr.CombineWithAndAlso(Expression.Lambda<Func<PatchInfo, bool>>(GetPatchStatus(param, dateFilter1, paramHostname).Body, param));
                }
                var query = GetAllAsQueryable().Cast<PatchInfo>();
                var methodCallExpression = Expression.Call(typeof(Queryable), "Where",
                    new Type[] { query.ElementType },
                    query.Expression, expr
                );
                return query.Provider.CreateQuery<PatchInfo>(methodCallExpression).AsEnumerable();
            }
            return Enumerable.Empty<PatchInfo>();
        }
        
        #endregion

		#region Priavte Method

		/// <summary>
		/// Returns false when no record shares the hostname (ignoring case) and hash, or when the
		/// lookup throws; Add relies on this to decide whether to insert.
		/// </summary>
		private bool Update(PatchInfo patchInfoToUpdate)
		{
		    bool bUpdated = true;
            PatchInfo patchInfo = null;
			try
			{
				patchInfo = Find(item => item.Hostname.Equals(patchInfoToUpdate.Hostname, StringComparison.InvariantCultureIgnoreCase) && item.Hash == patchInfoToUpdate.Hash);
			}
			catch (Exception)
			{
				patchInfo = null;
			}
			if (patchInfo == null)
			{
			    bUpdated = false;
			}
			else
			{
                // The incoming object carries no reliable key, so the found row's Id is copied
                // onto it before the keyed update; without this the update would target the wrong
                // row or none.
                patchInfoToUpdate.Id = patchInfo.Id;
				Update(patchInfoToUpdate, patchInfo.Id);
			}
            return bUpdated;
		}

        /// <summary>
        /// Returns minDate AND (maxDate AND (status AND hostname-in-list)); the hostname test is
        /// omitted when the list is null or empty.
        /// </summary>
        private Expression<Func<PatchInfo, bool>> GetPatchByStatus(ParameterExpression param,
            SearchDateFilter dateFilter, PatchStatus patchStatus, List<string> hostnames)
        {
            Tuple<Expression, Expression> dateExprs = BuildPatchByStatusExpressions(param, dateFilter);
            Expression minDateRange = dateExprs.Item1;
            Expression maxDateRange = dateExprs.Item2;

            // condition for patch Status
            Expression patchStatusExpression = Expression.Equal(Expression.PropertyOrField(param, "Status"),
                Expression.Constant(patchStatus));

            if (hostnames != null && hostnames.Any())
            {
                // condition for hostnames
                Expression hostNamesExpression = Expression.PropertyOrField(param, "HostName");
                // Expression.Constant embeds the list itself, so List.Contains becomes a SQL IN
                // over its values.
                Expression methodCallExpression = Expression.Call(Expression.Constant(hostnames, typeof(List<string>)),
                    typeof(List<string>).GetMethod("Contains", new Type[] { typeof(string) }), hostNamesExpression);
                return Expression.Lambda<Func<PatchInfo, bool>>(Expression.AndAlso(minDateRange, Expression.AndAlso(maxDateRange, Expression.AndAlso(patchStatusExpression, methodCallExpression))), param);
            }
            else
            {
                // no condition for hostname, this is for All Hostnames       
                return Expression.Lambda<Func<PatchInfo, bool>>(Expression.AndAlso(minDateRange, Expression.AndAlso(maxDateRange, patchStatusExpression)), param);
            }
        }

        /// <summary>
        /// Same structure as GetPatchByStatus, minus the status condition.
        /// </summary>
        private Expression<Func<PatchInfo, bool>> GetPatchStatus(ParameterExpression param,
            SearchDateFilter dateFilter, List<string> hostnames)
        {
            Tuple<Expression, Expression> dateExprs = BuildPatchByStatusExpressions(param, dateFilter);
            Expression minDateRange = dateExprs.Item1;
            Expression maxDateRange = dateExprs.Item2;

            if (hostnames != null && hostnames.Any())
            {
                // condition for hostnames
                var hostNamesExpression = Expression.PropertyOrField(param, "HostName");
                var methodCallExpression = Expression.Call(Expression.Constant(hostnames, typeof(List<string>)), typeof(List<string>).GetMethod("Contains", new Type[] { typeof(string) }), hostNamesExpression);
                return Expression.Lambda<Func<PatchInfo, bool>>(Expression.AndAlso(minDateRange, Expression.AndAlso(maxDateRange, methodCallExpression)), param);
            }
            else
            {
                // no condition for hostname, this is for All Hostnames
                return Expression.Lambda<Func<PatchInfo, bool>>(Expression.AndAlso(minDateRange, maxDateRange), param);
            }
        }

        /// <summary>
        /// Returns the lower-bound and upper-bound conditions for one filter as separate
        /// expressions; the callers join them with AndAlso.
        /// </summary>
        private static Tuple<Expression, Expression> BuildPatchByStatusExpressions(Expression param, SearchDateFilter dateFilter)
        {
            Expression dateTimeExpression, minDateRange, maxDateRange;
            Type type;
            // FoundDate is built up front because the nullable-field branch below uses it as a
            // fallback for both bounds.
            MemberExpression foundDateTimeExpression = Expression.PropertyOrField(param, ParamFoundDate);
            switch (dateFilter.SearchDateField)
            {
                case SearchDateField.Date:
                    dateTimeExpression = Expression.PropertyOrField(param, ParamDate);
                    // The constant type must match the member's type, because Expression
                    // comparisons need operands of the same type; plain DateTime columns get
                    // DateTime, nullable ones Nullable<DateTime>.
                    type = typeof(System.DateTime);
                    break;
                case SearchDateField.FailedDate:
                    dateTimeExpression = Expression.PropertyOrField(param, ParamFailedDate);
                    type = typeof(System.Nullable<System.DateTime>);
                    break;
                case SearchDateField.FoundDate:
                    dateTimeExpression = Expression.PropertyOrField(param, ParamFoundDate);
                    type = typeof(System.Nullable<System.DateTime>);
                    break;
                case SearchDateField.InstalledDate:
                    dateTimeExpression = Expression.PropertyOrField(param, ParamInstalledDate);
                    type = typeof(System.Nullable<System.DateTime>);
                    break;
                default:
                    dateTimeExpression = Expression.PropertyOrField(param, ParamScanDate);
                    type = typeof(System.DateTime);
                    break;
            }

            // FoundDate, Date and ScanDate take a plain range check with no found-date
            // fallback. Any other field value reaches the null-checked branch, including one that
            // fell to the ScanDate default above.
            if (dateFilter.SearchDateField != SearchDateField.FoundDate &&
                    dateFilter.SearchDateField != SearchDateField.Date && 
                    dateFilter.SearchDateField != SearchDateField.ScanDate)
            {
                // Lower bound for nullable fields is (field not null and field >= min) or
                // FoundDate >= min. For a Failed filter over days 1 to 31, a row with no
                // FailedDate and FoundDate on day 5 passes through FoundDate.
                minDateRange = Expression.NotEqual(dateTimeExpression, Expression.Constant(null, dateTimeExpression.Type)); // check for null values
                minDateRange = Expression.AndAlso(minDateRange, Expression.GreaterThanOrEqual(dateTimeExpression, Expression.Constant(dateFilter.MinDateRange, type)));
                minDateRange = Expression.OrElse(minDateRange, Expression.GreaterThanOrEqual(foundDateTimeExpression, Expression.Constant(dateFilter.MinDateRange, typeof(System.Nullable<System.DateTime>))));

                // The upper bound is an independent OR, so one row may satisfy the lower bound by
                // its own field and the upper bound by FoundDate.
                maxDateRange = Expression.NotEqual(dateTimeExpression, Expression.Constant(null, dateTimeExpression.Type)); // check for null values
                maxDateRange = Expression.AndAlso(maxDateRange, Expression.LessThanOrEqual(dateTimeExpression, Expression.Constant(dateFilter.MaxDateRange, type)));
                maxDateRange = Expression.OrElse(maxDateRange, Expression.LessThanOrEqual(foundDateTimeExpression, Expression.Constant(dateFilter.MaxDateRange, typeof(System.Nullable<System.DateTime>))));
            }
            else
            {
                // no check for null value for these date filter fields
                minDateRange =  Expression.GreaterThanOrEqual(dateTimeExpression, Expression.Constant(dateFilter.MinDateRange, type));
                // Used for FoundDate, Date and ScanDate, where the comparison is made directly
                // against the column.
                maxDateRange = Expression.LessThanOrEqual(dateTimeExpression, Expression.Constant(dateFilter.MaxDateRange, type));
            }
            return new Tuple<Expression, Expression>(minDateRange, maxDateRange);
        }

        public void Cleanup(int recordsToDelete)
        {
            // PatchInfoes is the table name handed to the base delete helpers; removes the given
            // number of oldest records.
            base.DeleteOldest("PatchInfoes", recordsToDelete);
        }

        public void Cleanup(DateTime recordsOlderThan)
        {
            // Deletes every record older than the given cut-off through the same base helper.
            base.DeleteOlderThan("PatchInfoes", recordsOlderThan);
        }

        public void Cleanup(List<string> unmanagedDevices)
        {
            var table = "PatchInfoes";
            if (unmanagedDevices.Count > 0)
            {
                // Builds numbered placeholders, one per device, so three devices give
                // "{0},{1},{2}"; the names travel as the argument array rather than being pasted
                // into the SQL.
                var deviceNames = string.Join(",", unmanagedDevices.Select((d, i) => "{" + i + "}").ToArray());
                var query = $"DELETE FROM dbo.{table} WHERE Hostname IN ({deviceNames})";
                // An empty list skips the command, which also avoids an IN clause with nothing
                // inside.
                ExecuteSqlCommand(query, EntityState.Deleted, unmanagedDevices.Cast<object>().ToArray());
            }
        }

        public int GetRecordCount()
        {
            // Count with no predicate counts every row through the base class.
            return this.Count();
        }

		#endregion
	}
}
