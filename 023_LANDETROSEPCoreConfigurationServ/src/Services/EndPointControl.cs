/*
 * Holds endpoint control settings as two lists of device exception rows, a global blacklist and a
 * global whitelist. The add, edit and remove methods take a flag that picks the list. They locate
 * a row by hardware ID, ignoring case under the invariant culture. Each mutating method raises the
 * entity's own flag. The getter also reports any changed row in either list, and clearing the flag
 * clears every row. PrepareForConsumption hands the tenant to the base and then to each row of
 * both lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Services
{
    [DataContract]
    public class EndPointControl : Entity
    {
        // Global device blacklist and whitelist
        [DataMember] private List<DeviceExceptionRow> _globalBlacklistedDevices;
        [DataMember] private List<DeviceExceptionRow> _globalWhitelistedDevices;

        public EndPointControl()
        {
            // A fresh GUID string is assigned per instance, and both lists start empty so the
            // methods below can call Find at once.
            Guid = System.Guid.NewGuid().ToString();
            _globalBlacklistedDevices = new List<DeviceExceptionRow>();
            _globalWhitelistedDevices = new List<DeviceExceptionRow>();
        }

        public List<DeviceExceptionRow> GlobalWhitelistedDevices
        {
            get { return _globalWhitelistedDevices; }
            set
            {
                // This is a reference comparison. Assigning another list instance raises the flag
                // even if its rows are equal, but editing the current list through the getter does
                // not raise the entity's own flag.
                if (_globalWhitelistedDevices != value)
                    EntityChanged = true;
                _globalWhitelistedDevices = value;
            }
        }

        public List<DeviceExceptionRow> GlobalBlacklistedDevices
        {
            get { return _globalBlacklistedDevices; }
            set
            {
                if (_globalBlacklistedDevices != value)
                    EntityChanged = true;
                _globalBlacklistedDevices = value;
            }
        }

        public void AddGlobalExceptionListEntry(bool isBlacklistEntry, String hardwareID, string vendorID, string productID,
            string description, DeviceCategory category)
        {
            // True selects the blacklist and false the whitelist; both lists follow the same
            // matching and update rules.
            var exceptionList = isBlacklistEntry ? GlobalBlacklistedDevices : GlobalWhitelistedDevices;
            // For example, hardware ID "ABC" matches a stored "abc", so a second row for it is
            // never added.
            var matchingEntry = exceptionList.Find(cee => cee.HardwareID.Equals(hardwareID, StringComparison.InvariantCultureIgnoreCase));
            if (matchingEntry == null)
            {
                exceptionList.Add(new DeviceExceptionRow
                {
                    HardwareID = hardwareID,
                    VendorID = vendorID,
                    ProductID = productID,
                    Description = description,
                    Category = category
                });
            }
            else
            {
                // For an existing row only the Description changes; the vendor ID, product ID and
                // category passed in are ignored.
                matchingEntry.Description = description;
            }
            // This is raised even when the existing row's description did not change.
            EntityChanged = true;
        }

        public void EditGlobalExceptionListEntry(bool isBlacklistEntry, String hardwareID, string description)
        {
            var exceptionList = isBlacklistEntry ? GlobalBlacklistedDevices : GlobalWhitelistedDevices;
            var matchingEntry = exceptionList.Find(ex => ex.HardwareID.Equals(hardwareID, StringComparison.InvariantCultureIgnoreCase));
            // An unknown hardware ID makes this a no-op: unlike the add method, no row is created
            // and the flag stays as it was.
            if (matchingEntry != null)
            {
                matchingEntry.Description = description;
                EntityChanged = true;
            }
        }

        public void RemoveGlobalExceptionListEntry(bool isBlacklistEntry, String hardwareID)
        {
            var exceptionList = isBlacklistEntry ? GlobalBlacklistedDevices : GlobalWhitelistedDevices;
            var matchingEntry = exceptionList.Find(ex => ex.HardwareID.Equals(hardwareID, StringComparison.InvariantCultureIgnoreCase));
            if (matchingEntry != null)
            {
                // Only the first match is removed; the add method never puts two rows with the
                // same ID into one list.
                exceptionList.Remove(matchingEntry);
                EntityChanged = true;
            }
        }
        
        public override bool EntityChanged
        {
            get
            {
                var entityChanged = false;

                // && binds tighter than ||, so each null check guards only its own list; a null
                // blacklist still lets the whitelist be inspected.
                if (GlobalBlacklistedDevices != null && GlobalBlacklistedDevices.Any(entry => entry.EntityChanged) ||
                    GlobalWhitelistedDevices != null && GlobalWhitelistedDevices.Any(entry => entry.EntityChanged))
                    entityChanged = true;


                return entityChanged || base.EntityChanged;
            }
            set
            {
                base.EntityChanged = value;
                // Only clearing cascades, and it walks both lists, because a dirty row would keep
                // the getter true once the base flag is cleared.
                if (!value)
                {
                    GlobalBlacklistedDevices?.ForEach(entry =>
                    {
                        if (entry.EntityChanged)
                            entry.EntityChanged = false;
                    });

                    GlobalWhitelistedDevices?.ForEach(entry =>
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
            // Blacklist rows are prepared before whitelist rows, all with the same tenant; a null
            // list is skipped.
            GlobalBlacklistedDevices?.ForEach(entry => { entry.PrepareForConsumption(forTenant); });
            GlobalWhitelistedDevices?.ForEach(entry => { entry.PrepareForConsumption(forTenant); });
        }

    }
}
