/*
 * Localised labels for report tiles: column captions, the customise, generate and view details
 * actions, and the message shown when no reports are found.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Reports.Page
{
    [ExcludeFromCodeCoverage]
    public class ReportsTileViewModel : LocalizableModel
    {
        public string ReportName { get; set; }
        public string Category { get; set; }
        public string Type { get; set; }
        public string Date { get; set; }
        public string Customize { get; set; }
        public string Generate { get; set; }
        public string ViewDetails { get; set; }

        public string NoReportsFound { get; set; }
    }
}
