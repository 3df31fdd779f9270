/*
 * Reads Active Directory entry properties, branching on the entry's runtime type. A plain
 * DirectoryEntry is read through its Properties collection. Any derived type is instead read by
 * reflection from a dictionary held in an auto-property backing field. Both public methods share
 * GetMockedProperties for that path, which gives null when the lookup fails.
 */
using LANDETRO.Common.DirectoryElements.ActiveDirectory;
using LANDETRO.SEP.Core.DirectoryManagement.Base;
using LANDETRO.SEP.Core.DirectoryManagement.Base.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Reflection;
using System.Reflection.Emit;

namespace LANDETRO.SEP.Core.DirectoryManagement
{
    static class DirectoryEntryExtensionMethods
    {
        public static CollectionBase GetEntryProperty(this DirectoryEntry entry, string property)
        {
            // Exact type comparison, so every subclass takes the reflection path.
            if (entry.GetType() != typeof(DirectoryEntry))
                return GetMockedProperties(entry, property);
            
            return entry.Properties[property];
        }

        public static object GetEntryPropertyValue(this DirectoryEntry entry, string property)
        {
            if (entry.GetType() != typeof(DirectoryEntry))
            {
                var entryValue = GetMockedProperties(entry, property);
                if (entryValue == null)
                    return null;
                // Reads a Value property, public or not, and throws if the collection type has
                // none.
                return entryValue.GetType().GetProperty("Value", BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic).GetValue(entryValue);
            }
           
            return entry.Properties[property].Value;
        }
        static CollectionBase GetMockedProperties(object userEntry, string propertyName)
        {
            try
            {
                // A missing field, a different field type or an absent key each throw here, and
                // the catch turns them into null.
                var mockProperties = (Dictionary<string, CollectionBase>)userEntry.GetType().GetField("<Properties>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public)
                                                                                   .GetValue(userEntry);
                return mockProperties[propertyName];
            }
            catch (Exception) { }
            return null;
        }
    }
}
