/*
 * Keeps one antivirus metadata record per host, holding the last definition update, quick scan and
 * full scan times. UpdateTimestamp looks the host up case-insensitively. It then sets only the
 * date chosen by the AntivirusDateType and either updates the found record or inserts a new one
 * for that host. Other members pass generic Entry objects to the base Entity Framework repository
 * and delete old rows from the AntivirusMetadatas table by count or age.
 */
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Base.Data;
using LANDETRO.SEP.Store.Repo.Context.Antivirus;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace LANDETRO.SEP.Store.Repo.Repository
{
    /// <summary>
    /// Inherits from BaseRepoEF
    /// contains implementation IAntivirusMetadataRepo
    /// 
    /// Will be used to communicate with 'AntivirusMetadatas' table
    /// </summary>
    public class AntivirusMetadataLocalDbRepo : BaseRepoEF<AntivirusMetadata, BaseAntivirusDbContext>, IAntivirusMetadataRepo
    {

        #region Constructors
        /// <summary>
        /// One connection string creates both the mirror (read) and principal (write) contexts as
        /// separate instances.
        /// </summary>
        public AntivirusMetadataLocalDbRepo(string connString)
        {
            ROAVContext = new AVMirrorContext(connString);
            WOAVContext = new AVPrincipalContext(connString);
        }
        public AntivirusMetadataLocalDbRepo(AVMirrorContext mirrorContext, AVPrincipalContext principalContext)
        {
            ROAVContext = mirrorContext;
            WOAVContext = principalContext;
        }
        public AntivirusMetadataLocalDbRepo(string readOnlyConnString, string writeConnString)
        {
            ROAVContext = new AVMirrorContext(readOnlyConnString);
            WOAVContext = new AVPrincipalContext(writeConnString);
        }

        #endregion

        public AntivirusMetadata GetMetaData(string hostname)
        {
            // Host names are compared ignoring case. The entity comes back from
            // FindForModification because UpdateTimestamp changes it and passes it to Update.
            return FindForModification(d => d.HostName.Equals(hostname, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// A null list means no filter and returns every record. An empty list matches no rows,
        /// since Contains over an empty list selects nothing.
        /// </summary>
        public ICollection<AntivirusMetadata> GetMetaDataForDevices(List<string> hostnames)
        {
            if(hostnames == null)
            {
                return base.GetAll().ToList();
            }
            else
            {
                return FindAll(av => hostnames.Contains(av.HostName));
            }
        }

        /// <summary>
        /// Upsert for one host: only the date field chosen by dateType is written, and the other
        /// two keep their stored values, or their defaults on a new record. An enum value not
        /// listed leaves an existing record's dates unchanged and still saves it. For a new host it
        /// inserts a record with only HostName set.
        /// </summary>
        public void UpdateTimestamp(AntivirusDateType dateType, DateTime value, String hostname)
        {           
            var metadata = this.GetMetaData(hostname);
            if (metadata != null)
            {
                switch (dateType)
                {
                    case AntivirusDateType.UpdateDefinition:
                        metadata.LastUpdateDefinitions = value;
                        break;
                    case AntivirusDateType.QuickScan:
                        metadata.LastQuickScan = value;
                        break;
                    case AntivirusDateType.FullScan:
                        metadata.LastFullScan = value;
                        break;
                }
                // The record's own Id is passed so the base update targets the row that was just
                // read.
                this.Update(metadata, metadata.Id);
            }
            else
            {
                AntivirusMetadata md = new AntivirusMetadata() { HostName = hostname };
                switch (dateType)
                {
                    case AntivirusDateType.UpdateDefinition:
                        md.LastUpdateDefinitions = value;
                        break;
                    case AntivirusDateType.QuickScan:
                        md.LastQuickScan = value;
                        break;
                    case AntivirusDateType.FullScan:
                        md.LastFullScan = value;
                        break;
                }
                this.Add(md);
            }
        }


        #region SEP Data processing

        public void Add(List<Entry> entries)
        {
            // Cast throws InvalidCastException if any entry is not an AntivirusMetadata. The list
            // is inserted without the per-host matching that UpdateTimestamp does.
            base.Add(entries.Cast<AntivirusMetadata>().ToList());
        }


        public void Add(Entry entry)
        {
            base.Add(entry as AntivirusMetadata);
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
            // The table name string must match the table mapped for AntivirusMetadata.
            base.DeleteOldest("AntivirusMetadatas", recordsToDelete);
        }

        public void Cleanup(DateTime recordsOlderThan)
        {
            base.DeleteOlderThan("AntivirusMetadatas", recordsOlderThan);
        }

        public int GetRecordCount()
        {
            return base.Count();
        }
        #endregion


    }
}
