/*
 * Converts store-side enum values (object status, storage location, access status, device
 * category) into the reporting-side enums, and turns a report location back into a store location
 * filter. Every method is static and keeps no state, so no call order matters. The status and
 * location conversions throw ArgumentOutOfRangeException on values they do not list, while the
 * access and device conversions fall back to Unknown. Converting a store location to a report
 * location and then passing it through ConvertToStoreFilter yields a filter holding that same
 * single store location.
 */
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Base.Data.Antivirus.Filters;
using System;

namespace LANDETRO.SEP.Core.Reporting.Designers.Shared.Models
{
    public class Helper
    {
        /// <summary>
        /// Groups statuses by outcome: failed clean, delete or replace and Quarantined are
        /// Critical, IoError and Cured are Moderate, and the five statuses in the third group are
        /// Unknown; any status outside these eleven cases throws rather than defaulting.
        /// </summary>
        public static Severity ConvertToSeverity(LANDETRO.SEP.Store.Base.ObjectStatus objectStatus)
        {
            // The Unknown start value never decides the result by itself, because every listed
            // case reassigns it and the default throws.
            Severity severity = Severity.Unknown;
            switch (objectStatus)
            {
                case LANDETRO.SEP.Store.Base.ObjectStatus.CleanFail:
                case LANDETRO.SEP.Store.Base.ObjectStatus.DeleteFail:
                case LANDETRO.SEP.Store.Base.ObjectStatus.ReplaceFail:
                case LANDETRO.SEP.Store.Base.ObjectStatus.Quarantined:
                    severity = Severity.Critical;
                    break;
                case LANDETRO.SEP.Store.Base.ObjectStatus.IoError:
                case LANDETRO.SEP.Store.Base.ObjectStatus.Cured:
                    severity = Severity.Moderate;
                    break;
                case LANDETRO.SEP.Store.Base.ObjectStatus.NotAvailable:
                case LANDETRO.SEP.Store.Base.ObjectStatus.AccessError:
                case LANDETRO.SEP.Store.Base.ObjectStatus.Deleted:
                case LANDETRO.SEP.Store.Base.ObjectStatus.Replaced:
                case LANDETRO.SEP.Store.Base.ObjectStatus.Excluded:
                    severity = Severity.Unknown;
                    break;
                default:
                    // Passing the unlisted value as the exception's actual value puts it into the
                    // exception message, which helps trace which status was not handled.
                    throw new ArgumentOutOfRangeException("objectStatus", objectStatus, null);
            }
            
            return severity;
        }

        /// <summary>
        /// Every store location must map to a report location; an unmapped value throws instead of
        /// becoming All.
        /// </summary>
        public static Location ConvertToLocation(LANDETRO.SEP.Store.Base.StorageLocation storeLocation)
        {
            // All is only a placeholder: every listed case reassigns it and the default throws, so
            // this method never returns All.
            Location location = Location.All;
            switch (storeLocation)
            {
                // Example: StorageLocation.Mail gives EmailExchange, and
                // ConvertToStoreFilter(EmailExchange) gives a filter holding only Mail again.
                case LANDETRO.SEP.Store.Base.StorageLocation.Mail:
                    location = Location.EmailExchange;
                    break;
                case LANDETRO.SEP.Store.Base.StorageLocation.LocalFile:
                    location = Location.EndpointDrive;
                    break;
                case LANDETRO.SEP.Store.Base.StorageLocation.LocalExchange:
                    location = Location.EndpointEmailExchange;
                    break;
                case LANDETRO.SEP.Store.Base.StorageLocation.LocalShare:
                    location = Location.EndpointNetworkShare;
                    break;
                case LANDETRO.SEP.Store.Base.StorageLocation.SharePoint:
                    location = Location.SharePoint;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("storeLocation", storeLocation, null);
            }
           
            return location;
        }

        /// <summary>
        /// Builds an inclusion filter of store locations for a report location. Each specific
        /// location adds exactly one store location, reversing ConvertToLocation, and any unlisted
        /// value throws instead of returning an empty filter.
        /// </summary>
        public static StorageLocationFilter ConvertToStoreFilter(Location location)
        {
            // A new filter is created on each call, so results from separate calls share no state.
            var inclusionFilter = new StorageLocationFilter();
            switch (location)
            {
                    // All means no location was chosen, so the filter includes all five store
                    // locations.
                    case Location.All:
                        inclusionFilter.Add(StorageLocation.LocalFile);
                        inclusionFilter.Add(StorageLocation.LocalShare);
                        inclusionFilter.Add(StorageLocation.Mail);
                        inclusionFilter.Add(StorageLocation.LocalExchange);
                        inclusionFilter.Add(StorageLocation.SharePoint);
                    break;
                // Example: EndpointDrive yields a filter with LocalFile as its only entry.
                case Location.EndpointDrive:
                        inclusionFilter.Add(StorageLocation.LocalFile);
                    break;
                case Location.EndpointNetworkShare:
                        inclusionFilter.Add(StorageLocation.LocalShare);
                    break;
                case Location.EmailExchange:
                        inclusionFilter.Add(StorageLocation.Mail);
                    break;
                case Location.SharePoint:
                        inclusionFilter.Add(StorageLocation.SharePoint);
                    break;
                // EndpointEmailExchange, the result of mapping LocalExchange, filters on the local
                // exchange store location alone.
                case Location.EndpointEmailExchange:
                        inclusionFilter.Add(StorageLocation.LocalExchange);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("location", location, null);
            }

            return inclusionFilter;
        }

        /// <summary>
        /// Only Allow and Block are mapped, with Block becoming Deny; any other store status yields
        /// Unknown instead of throwing, unlike the status and location conversions above.
        /// </summary>
        public static AccessControlType ConvertToAccessStatus(LANDETRO.SEP.Store.Base.Data.EndpointControl.AccessStatus accessControlType)
        {
            switch (accessControlType)
            {
                case LANDETRO.SEP.Store.Base.Data.EndpointControl.AccessStatus.Allow:
                        return AccessControlType.Allow;
                case LANDETRO.SEP.Store.Base.Data.EndpointControl.AccessStatus.Block:
                        return AccessControlType.Deny;
                default:
                        return AccessControlType.Unknown;
            }
        }

        /// <summary>
        /// Values map one to one (the store's CDDVD, StorageDevices and PDA to Cdrom, Usb and
        /// Smartphone); any other value, including new store members, becomes Unknown.
        /// </summary>
        public static DeviceCategory ConvertToDeviceCategory(LANDETRO.SEP.Store.Base.Data.EndpointControl.DeviceCategory deviceCategory)
        {
            switch (deviceCategory)
            {
                case LANDETRO.SEP.Store.Base.Data.EndpointControl.DeviceCategory.StorageDevices:
                    return DeviceCategory.Usb;
                case LANDETRO.SEP.Store.Base.Data.EndpointControl.DeviceCategory.CDDVD:
                    return DeviceCategory.Cdrom;
                case LANDETRO.SEP.Store.Base.Data.EndpointControl.DeviceCategory.Card:
                    return DeviceCategory.Card;
                case LANDETRO.SEP.Store.Base.Data.EndpointControl.DeviceCategory.Fixed:
                    return DeviceCategory.Fixed;
                case LANDETRO.SEP.Store.Base.Data.EndpointControl.DeviceCategory.Tape:
                    return DeviceCategory.Tape;
                case LANDETRO.SEP.Store.Base.Data.EndpointControl.DeviceCategory.Serial:
                    return DeviceCategory.Serial;
                case LANDETRO.SEP.Store.Base.Data.EndpointControl.DeviceCategory.Bluetooth:
                    return DeviceCategory.Bluetooth;
                case LANDETRO.SEP.Store.Base.Data.EndpointControl.DeviceCategory.PDA:
                    return DeviceCategory.Smartphone;
                // The store's All stays All rather than falling through to Unknown.
                case LANDETRO.SEP.Store.Base.Data.EndpointControl.DeviceCategory.All:
                    return DeviceCategory.All;
                default:
                    return DeviceCategory.Unknown;
            }
        }
    }
}
