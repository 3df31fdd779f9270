/*
 * Holds report settings in a three-level tree shaped for XmlSerializer: the root lists categories
 * and each category lists report templates, with scalar values stored as XML attributes and lists
 * as nested elements.
 */
using LANDETRO.SEP.UI.Localization;
using System;
using System.Collections.Generic;

using System.Web;
using System.Xml.Serialization;

namespace LANDETRO.SEP.UI.Helpers
{
    public class ReportsTemplatesSettings
    {
        public List<CategoryReport> DefaultReports;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the root object when
        /// reading.
        /// </summary>
        public ReportsTemplatesSettings()
        {
        }
    }

    public class CategoryReport
    {
        [XmlAttribute]
        public string Controller { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        public List<ReportTemplate> ReportTemplates { get; set; }
    }

    public class ReportTemplate
    {
        [XmlAttribute]
        public string Controller { get; set; }

        [XmlAttribute]
        public string Action { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Description { get; set; }

        [XmlAttribute]
        public string ChartType { get; set; }

        /// <summary>
        /// Parsed as an integer when read, so a non-numeric attribute value makes reading fail.
        /// </summary>
        [XmlAttribute]
        public int ReportTypeId { get; set; }

        [XmlAttribute]
        public bool NewReport { get; set; }

        [XmlAttribute]
        public string View { get; set; }
    }
}
