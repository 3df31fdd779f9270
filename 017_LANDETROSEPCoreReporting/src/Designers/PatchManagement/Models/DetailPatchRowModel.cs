/*
 * Holds one patch row for detail reports, with raw Severity, Status and InstallDate values next to
 * read-only string forms from BaseModel's converters, recomputed on every read so they follow the
 * raw properties.
 */
using System;
using LANDETRO.SEP.Store.Base;

namespace LANDETRO.SEP.Core.Reporting.Designers.PatchManagement.Models
{
    public class DetailPatchRowModel: BaseModel
    {
        public string Device { get; set; }
        public string Group { get; set; }
        public PatchImpact Severity { get; set; }
        public string SeverityStr
        {
            get
            {
                return ConvertPatchImpactToString(Severity);
            }
        }
        public string InstallDateStr
        {
            get
            {
               // InstallDate is nullable, so ConvertDateToString is handed null for a row without
               // an install date.
               return ConvertDateToString(InstallDate);
            }
        }
        public DateTime? InstallDate { get; set; }
        public DateTime Date { get; set; }
        public string PatchTitle { get; set; }
        public string BulletinId { get; set; }
        public string Application { get; set; }
        public int AffectedDevCount { get; set; }
        /// <summary>
        /// Setting Status or Severity is enough; their string forms need no separate update.
        /// </summary>
        public PatchStatus Status { get; set; }
        public string StatusStr
        {
            get
            {
                return ConvertPatchStatusToString(Status);
            }
        }
    }
}
