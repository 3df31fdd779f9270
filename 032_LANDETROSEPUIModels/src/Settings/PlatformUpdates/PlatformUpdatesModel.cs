/*
 * Lists platform updates, each with name, number, release date, classification, status,
 * description and info. String forms of the date and the two enums are computed on read.
 * PlatformUpdatesModel starts with an empty list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.PlatformUpdates
{
    public class PlatformUpdatesUpdateModel
    {
        public string Name { get; set; }
        public int Number { get; set; }
        public DateTime ReleaseDate { get; set; }
        /// <summary>
        /// The "d" format gives the current culture's short date pattern.
        /// </summary>
        public string ReleaseDateString { get { return ReleaseDate.ToString("d"); } }
        public UpdateClasificationModel Classification { get; set; }
        /// <summary>
        /// Enum ToString returns the member name.
        /// </summary>
        public string ClassificationString { get { return Classification.ToString(); } }
        public UpdateStatusModel Status { get; set; }
        public string StatusString { get { return Status.ToString(); } }
        public string Description { get; set; }
        public string Info { get; set; }
    }

    [ExcludeFromCodeCoverage]
    public class PlatformUpdatesModel
    {
        public PlatformUpdatesModel()
        {
            Updates = new List<PlatformUpdatesUpdateModel>();
        }
        public List<PlatformUpdatesUpdateModel> Updates { get; set; }
    }

}
