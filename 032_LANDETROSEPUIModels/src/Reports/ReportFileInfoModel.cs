/*
 * A report file's name, raw content bytes, MIME type and size; SizeInBytes is set on its own and
 * is not derived from Bytes.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Reports
{
    [ExcludeFromCodeCoverage]
    public class ReportFileInfoModel
    {
        public string FileName { get; set; }
        public byte[] Bytes { get; set; }
        public string MimeType { get; set; }
        public long SizeInBytes { get; set; }
    }
}
