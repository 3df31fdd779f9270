using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    /// <summary>
    /// Lists the available different types of report document types
    /// </summary>
    [DataContract]
    public enum ReportDocumentType
    {
        /// <summary>
        /// The report is to be generated in a PDF format
        /// </summary>
        [EnumMember]
        Pdf,

        /// <summary>
        /// The report is to be generated in an Excel format
        /// </summary>
        [EnumMember]
        Excel
    }
}
