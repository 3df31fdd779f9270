/*
 * Extension and static helpers that translate antivirus-engine values (AVObjectStatus, AVListType,
 * AntivirusEvent) into the store's types (AVThreatSeverity, ObjectStatus, StorageLocation,
 * AntivirusEntry). Each mapping is a switch over a preset default, and that default is returned
 * for any value the switch does not list. Convert(AntivirusEvent) calls ConvertStatus and
 * Convert(AVListType) to build a complete store entry from one event.
 */
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.PEU.Base.Antivirus;
using LANDETRO.SEP.Store.Base;
using System;

namespace LANDETRO.SEP.Core.PEU.Utility
{
    public static class AntivirusExtensions
    {
        /// <summary>
        /// Converts the status Daldario status into the severity threat.
        /// </summary>
        /// <returns>The severity.</returns>
        /// <param name="status">Daldario status.</param>
        public static AVThreatSeverity ConvertToSeverity(this AVObjectStatus status)
        {
            // None is what any status missing from the switch gets. NotAvailable is such a status,
            // so it maps to None here even though ConvertStatus maps it explicitly.
            AVThreatSeverity severity = AVThreatSeverity.None;

            switch (status)
            {
                // Objects already removed or cured rank Medium, above the failed delete, move or
                // cure outcomes that follow.
                case AVObjectStatus.Deleted:
                case AVObjectStatus.Cured:
                    severity = AVThreatSeverity.Medium;
                    break;
                case AVObjectStatus.Moved:
                case AVObjectStatus.NotDeleted:
                case AVObjectStatus.NotMoved:
                case AVObjectStatus.NotCured:
                    severity = AVThreatSeverity.Low;
                    break;
                // Corrupted, inaccessible, suspicious and cure-failed objects rank highest.
                case AVObjectStatus.Corrupted:
                case AVObjectStatus.Inaccessible:
                case AVObjectStatus.Suspicious:
                case AVObjectStatus.VirusCureFailed:
                    severity = AVThreatSeverity.High;
                    break;
            }

            return severity;
        }

        /// <summary>
        /// Converts the Daldario status into the store status.
        /// </summary>
        /// <returns>The status.</returns>
        /// <param name="status">Status.</param>
        public static ObjectStatus ConvertStatus(this AVObjectStatus status)
        {
            // All eleven AVObjectStatus members shown below are handled, so this Deleted default
            // only applies to a value outside them, for example an integer cast to the enum.
            ObjectStatus newStatus = ObjectStatus.Deleted;

            // KL status types are different so exchange is necessary
            switch (status)
            {
                case AVObjectStatus.Corrupted:
                    newStatus = ObjectStatus.Corrupted;
                    break;
                case AVObjectStatus.Deleted:
                    newStatus = ObjectStatus.Deleted;
                    break;
                // Three members change name on the way: Inaccessible becomes AccessError,
                // NotDeleted becomes DeleteFail and NotCured becomes CleanFail; the rest keep the
                // same name.
                case AVObjectStatus.Inaccessible:
                    newStatus = ObjectStatus.AccessError;
                    break;
                case AVObjectStatus.NotDeleted:
                    newStatus = ObjectStatus.DeleteFail;
                    break;
                case AVObjectStatus.NotCured:
                    newStatus = ObjectStatus.CleanFail;
                    break;
                case AVObjectStatus.NotMoved:
                    newStatus = ObjectStatus.NotMoved;
                    break;
                case AVObjectStatus.Moved:
                    newStatus = ObjectStatus.Moved;
                    break;
                case AVObjectStatus.NotAvailable:
                    newStatus = ObjectStatus.NotAvailable;
                    break;
                case AVObjectStatus.Suspicious:
                    newStatus = ObjectStatus.Suspicious;
                    break;
                case AVObjectStatus.Cured:
                    newStatus = ObjectStatus.Cured;
                    break;
                case AVObjectStatus.VirusCureFailed:
                    newStatus = ObjectStatus.VirusCureFailed;
                    break;
            }

            return newStatus;
        }

        /// <summary>
        /// Converts the Daldario list type into the storage location.
        /// </summary>
        /// <returns>The storage location.</returns>
        /// <param name="listType">List type.</param>
        public static StorageLocation Convert(AVListType listType)
        {
            // Main is both the default and an explicit case, so any list type other than Excluded
            // or Quarantine ends up in Main.
            var objectType = StorageLocation.Main;

            switch (listType)
            {
                case AVListType.Excluded:
                    objectType = StorageLocation.Excluded;
                    break;
                case AVListType.Main:
                    objectType = StorageLocation.Main;
                    break;
                case AVListType.Quarantine:
                    objectType = StorageLocation.Quarantine;
                    break;
            }

            return objectType;
        }


        public static AntivirusEntry Convert(AntivirusEvent avEvent)
        {
            // DateFound is the local time at conversion, not a time carried by the event. FileName
            // and RestorePath both come from the event's RestorePath. A null avEvent throws
            // NullReferenceException while the initializer reads its properties.
            return new AntivirusEntry()
            {
                DateFound = DateTime.Now,
                Description = avEvent.Description,
                FileName = avEvent.RestorePath,
                HostName = avEvent.DeviceName,
                DaldarioId = avEvent.Id,
                LastCheckDatabase = avEvent.LastCheckDataBase,
                ObjectStatus = avEvent.Status.ConvertStatus(),
                RestorePath = avEvent.RestorePath,
                StorageLocation = Convert(avEvent.ListType),
                UserName = avEvent.User,
                VirusName = avEvent.VirusName
            };

        }
    }
}
