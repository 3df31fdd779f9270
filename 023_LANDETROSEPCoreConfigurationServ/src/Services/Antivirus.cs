/*
 * Holds antivirus settings as an entity that owns a list of global exclusion entries, each a path
 * with a comment. Adding, editing and removing entries all look a path up while ignoring case
 * under the invariant culture, so these methods never create a second entry for a path that
 * differs only in case. Each entry raises its own flag from its setters. The Antivirus getter
 * reports a change when its own flag or any entry's flag is set, and clearing it cascades to the
 * entries. PrepareForConsumption passes the tenant to the base and then to every entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Services
{
    [DataContract]
    public class GlobalExclusionEntry : Entity
    {
        /// <summary>
        /// Path is the key the Antivirus methods match on.
        /// </summary>
        [DataMember] private string path;
        [DataMember] private string comment;

        public GlobalExclusionEntry()
        {
            // Each new entry gets a fresh GUID string, so entries stay distinct by Guid even when
            // paths coincide.
            Guid = System.Guid.NewGuid().ToString();
        }

        public string Path
        {
            get { return path; }
            set
            {
                // String != is ordinal and case-sensitive, so the flag is raised only on a real
                // text difference and is never cleared here.
                if (path != value)
                    this.EntityChanged = true;
                path = value;
            }
        }

        public string Comment
        {
            get { return comment; }
            set
            {
                if (comment != value)
                    this.EntityChanged = true;
                comment = value;
            }
        }
    }

    [DataContract]
    public class Antivirus : Entity
    {
        /// <summary>
        /// The constructor starts this list empty, so the lookups work on a new instance.
        /// </summary>
        [DataMember] private List<GlobalExclusionEntry> globalExclusionList;

        public Antivirus()
        {
            globalExclusionList = new List<GlobalExclusionEntry>();
            Guid = System.Guid.NewGuid().ToString();
        }

        public List<GlobalExclusionEntry> GlobalExclusionList
        {
            get { return globalExclusionList; }
            set
            {
                if (globalExclusionList != value)
                    this.EntityChanged = true;
                globalExclusionList = value;
            }
        }

        public void AddGlobalExclusionEntry(String path, string comment)
        {
            // For example, "C:\Temp" and "c:\temp" resolve to the same entry, whose comment is
            // then overwritten.
            var matchPath = GlobalExclusionList.Find(cee => cee.Path.Equals(path, StringComparison.InvariantCultureIgnoreCase));
            if (matchPath == null)
            {
                GlobalExclusionList.Add(new GlobalExclusionEntry
                {
                    Path = path,
                    Comment = comment
                });
            }
            else
            {
                matchPath.Comment = comment;
            }
            // This is set unconditionally, so re-adding an existing path with the same comment
            // still marks the Antivirus as changed.
            this.EntityChanged = true;
        }

        public void EditCustomExclusionEntry(String path, string comment)
        {
            // Delegates to add, so editing a path that is not in the list adds it as a new entry.
            AddGlobalExclusionEntry(path, comment);
        }

        public void RemoveCustomExclusionEntry(String path)
        {
            var matchPath = GlobalExclusionList.Find(cee => cee.Path.Equals(path, StringComparison.InvariantCultureIgnoreCase));
            if (matchPath != null)
            {
                GlobalExclusionList.Remove(matchPath);
                // The flag is raised only when an entry was removed; an unknown path leaves it
                // untouched.
                this.EntityChanged = true;
            }
        }

        public override bool EntityChanged
        {
            get
            {
                bool entityChanged = false;

                if (globalExclusionList != null)
                {
                    if (globalExclusionList.Any(entry => entry.EntityChanged))
                        entityChanged = true;
                }

                return entityChanged || base.EntityChanged;
            }
            set
            {
                base.EntityChanged = value;
                // Only clearing cascades, because an entry left dirty would keep the getter
                // returning true after the base flag is cleared.
                if (!value)
                {
                    globalExclusionList?.ForEach(entry =>
                    {
                        if (entry.EntityChanged)
                            entry.EntityChanged = false;
                    });
                }
            }
        }

        public override void PrepareForConsumption(string forTenant)
        {
            base.PrepareForConsumption(forTenant);
            // Runs after the base call, and each entry gets the same tenant; a null list is
            // skipped.
            globalExclusionList?.ForEach(entry => { entry.PrepareForConsumption(forTenant); });
        }
    }
}
