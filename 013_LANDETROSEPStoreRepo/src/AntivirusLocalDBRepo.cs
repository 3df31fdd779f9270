/*
 * Keeps antivirus entries in a database through an Entity Framework base repository that holds two
 * contexts: the mirror context is assigned to ROAVContext and the principal context to
 * WOAVContext. The IAntivirusRepo members convert between Entry and AntivirusEntry and hand the
 * work to the base class. StoreAntivirusEntry updates or adds by DaldarioId. The query methods
 * start from GetAllAsQueryable, then filter, group or sort. The count methods fill in a zero for
 * every enum value that has no rows, so callers get one key per value.
 */
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Base.Data.Antivirus.Filters;
using LANDETRO.SEP.Store.Base.Utility;
using LANDETRO.SEP.Store.Repo.Context.Antivirus;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Store.Repo
{
    public class AntivirusLocalDBRepo : BaseRepoEF<AntivirusEntry, BaseAntivirusDbContext>, IAntivirusRepo
    {
        #region ctor

        /// <summary>
        /// Takes contexts the caller has already built, so both lifetimes stay with the caller.
        /// </summary>
        public AntivirusLocalDBRepo(AVMirrorContext mirrorContext, AVPrincipalContext principalContext)
        {
            ROAVContext = mirrorContext;
            WOAVContext = principalContext;
        }

        /// <summary>
        /// Builds both contexts on the same connection string, so both point at one database.
        /// </summary>
        public AntivirusLocalDBRepo(string connString)
        {
            ROAVContext = new AVMirrorContext(connString);
            WOAVContext = new AVPrincipalContext(connString);
        }

        /// <summary>
        /// Lets the mirror and principal contexts point at two different databases.
        /// </summary>
        public AntivirusLocalDBRepo(string readOnlyConnString, string writeConnString)
        {
            ROAVContext = new AVMirrorContext(readOnlyConnString);
            WOAVContext = new AVPrincipalContext(writeConnString);
        }

        #endregion

        // Exposed Methods

        #region IAntivirusRepo methods

        public new void Add(Entry entry)
        {
            // The as cast yields null for an Entry that is not an AntivirusEntry, and base.Add
            // then receives that null.
            base.Add(entry as AntivirusEntry);
        }



        /// <summary>
        /// new hides the base member of the same name so that the Entry-typed signature is
        /// available for IAntivirusRepo.
        /// </summary>
        public new IEnumerable<Entry> GetAll()
        {
            return base.GetAll();
        }

        public new Entry Get(int id)
        {
            return base.Get(id);
        }

        public void Add(List<Entry> entries)
        {
            // Cast is lazy, so ToList throws InvalidCastException at the first element that is not
            // an AntivirusEntry, before base.Add runs.
            base.Add(entries.Cast<AntivirusEntry>().ToList());
        }

        public void Cleanup(int recordsToDelete)
        {
            // The table name is passed as text, so a renamed table needs this string and the one
            // in the DateTime overload changed together.
            DeleteOldest("AntivirusEntries", recordsToDelete);
        }

        public void Cleanup(DateTime recordsOlderThan)
        {
            DeleteOlderThan("AntivirusEntries", recordsOlderThan);
        }

        public int GetRecordCount()
        {
            return Count();
        }

        public void StoreAntivirusEntry(AntivirusEntry entry)
        {
            // The match ignores case, so a stored "abc" is treated as the same entry as an
            // incoming "ABC".
            var existing = FindForModification(e => e.DaldarioId.Equals(entry.DaldarioId, 
                                                StringComparison.InvariantCultureIgnoreCase));

            if (existing != null)
            {
                // The incoming entry takes over the stored Id so the update replaces that row
                // instead of inserting a second one with the same DaldarioId.
                entry.Id = existing.Id;
                Update(entry, existing.Id);
            }
            else
            {
                // The cast routes through Add(Entry), which casts back to AntivirusEntry for
                // base.Add.
                Add((Entry)entry);
            }
        }

        public List<AntivirusEntry> GetAntivirusEntries(AntivirusFilter filter, AntivirusEntryType sortField, bool ascending, int pageNumber, int pageSize)
        {
            // The steps run filter, then sort, then page, so the page is cut from already-sorted
            // rows; ToList below runs the query.
            var pagedItems = GetAllAsQueryable()
                    .Filter(filter)
                    .OrderBy(sortField, ascending)
                    .Page(pageNumber, pageSize);

            return pagedItems.ToList();
        }

        public Dictionary<StorageLocation, int> GetThreatStatus(string threatName)
        {
            // Builds a filter holding one VirusNameFilter whose search text is threatName.
            var filter = new AntivirusFilter(); 
            var threatFilter = new VirusNameFilter();

            threatFilter.SearchText = threatName;
            filter.Add(threatFilter);

            // Counts the matching entries per StorageLocation, for example 3 rows at one location
            // and 1 at another.
            var pagedItems = GetAllAsQueryable()
                                    .Filter(filter)
                                    .GroupBy<AntivirusEntry, StorageLocation>
                                            (entry => entry.StorageLocation)
                                    .ToDictionary
                                            <IGrouping<StorageLocation, AntivirusEntry>, 
                                            StorageLocation, int>(entry => entry.Key, entry => entry.Count());

            // After this loop, a location with no matching rows still appears, with a count of 0.
            foreach (StorageLocation location in Enum.GetValues(typeof(StorageLocation)))
            {
                //LINQ doesn't include entries with 0 count.
                if (!pagedItems.ContainsKey(location))
                {
                    pagedItems.Add(location, 0);
                }
            }

            return pagedItems;
        }

        public Tuple<AntivirusEntry, DateTime, DateTime> GetThreatInfo(string daldarioId)
        {
            // SingleOrDefault throws if two stored entries share the DaldarioId ignoring case;
            // StoreAntivirusEntry matches the same way, so it updates rather than adds such
            // duplicates.
            AntivirusEntry entry = GetAllAsQueryable().SingleOrDefault(e => e.DaldarioId.Equals(daldarioId, StringComparison.InvariantCultureIgnoreCase));

            if (entry == null)
            {
                // A null result means the DaldarioId is not stored at all.
                return null;
            }

            AntivirusFilter threatNameFilter = new AntivirusFilter();
            VirusNameFilter nameFilter = new VirusNameFilter();
            nameFilter.SearchText = entry.VirusName;
            threatNameFilter.Add(nameFilter);

            // Sorted ascending by DateFound in a single page of Int32.MaxValue rows, so First() is
            // the earliest and Last() the latest sighting of any entry sharing this VirusName, not
            // only this DaldarioId.
            var entryList = GetAntivirusEntries(threatNameFilter, AntivirusEntryType.DateFound, true, 1, Int32.MaxValue);

            // This branch is hit when the name filter matches no stored rows. Both dates then come
            // back as DateTime.MinValue.
            if (entryList.Count == 0)
            {
                return new Tuple<AntivirusEntry, DateTime, DateTime>(entry, DateTime.MinValue, DateTime.MinValue);
            }

            return new Tuple<AntivirusEntry, DateTime, DateTime>(entry, entryList.First().DateFound, entryList.Last().DateFound);
        }

        public Dictionary<StorageLocation, int> GetThreatStatus()
        {
            // Groups every stored entry by StorageLocation with no filter; otherwise it works like
            // the threat-name overload.
            var locationGroup = GetAllAsQueryable().GroupBy<AntivirusEntry, StorageLocation>(entry => entry.StorageLocation).ToDictionary<IGrouping<StorageLocation, AntivirusEntry>, StorageLocation, int>(entry => entry.Key, entry => entry.Count());

            foreach (StorageLocation location in Enum.GetValues(typeof(StorageLocation)))
            {
                //LINQ doesn't include entries with 0 count.
                if (!locationGroup.ContainsKey(location))
                {
                    locationGroup.Add(location, 0);
                }
            }

            return locationGroup;
        }

        public Dictionary<ObjectStatus, int> GetThreatSeverity()
        {
            // Groups all entries by ObjectStatus. The loop below names its variable location, but
            // it walks the ObjectStatus values.
            var threatGroup = GetAllAsQueryable().GroupBy<AntivirusEntry, ObjectStatus>(entry => entry.ObjectStatus).ToDictionary<IGrouping<ObjectStatus, AntivirusEntry>, ObjectStatus, int>(entry => entry.Key, entry => entry.Count());

            foreach (ObjectStatus location in Enum.GetValues(typeof(ObjectStatus)))
            {
                //LINQ doesn't include entries with 0 count.
                if (!threatGroup.ContainsKey(location))
                {
                    threatGroup.Add(location, 0);
                }
            }

            return threatGroup;
        }

        public void UpdateEntryLocation(string daldarioId, StorageLocation newLocation)
        {
            // This match is case-sensitive (Ordinal), unlike StoreAntivirusEntry and
            // GetThreatInfo. A stored "ABC" is not found for "abc", and the method then returns
            // without changing anything.
            AntivirusEntry entry = Find(e => e.DaldarioId.Equals(daldarioId, StringComparison.Ordinal));

            if (entry != null)
            {
                entry.StorageLocation = newLocation;
                Update(entry, entry.Id);
            }
        }

        public List<AntivirusEntry> GetAntivirusEntriesForDateRange(DateTime startDate, DateTime endDate)
        {
            // Both ends are inclusive, so entries dated exactly startDate or endDate are returned.
            return FindAll(avEntry => avEntry.DateFound >= startDate && avEntry.DateFound <= endDate).ToList();
        }

        #endregion
    }
        
}
