namespace LANDETRO.SEP.Core.Reporting
{    
    using LANDETRO.SEP.Core.Reporting.Base;
    using System;
    using System.IO;

    /// <summary>
    /// Static class to perform all the required file IO 
    /// </summary>
    public static class ReportFileProvider
    {
        /// <summary>
        /// Attempts to retrieve the given report from the server's hard drive.
        /// </summary>
        /// <param name="reportGuid">
        /// Id of the report that we are trying to retrieve.
        /// </param>
        /// <param name="tenantName">
        /// Name of the tenant that's requesting the report.
        /// </param>
        /// <returns>
        /// Returns the required report or NULL if it is not found.
        /// </returns>
        public static ReportInfo GetReport(string reportGuid, string tenantName)
        {
            // Both identifiers are checked before the lookup so a missing one surfaces as a
            // specific service error.
            if (string.IsNullOrEmpty(reportGuid))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.IdentifierMissingOrInvalid);
            }
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.EmptyTenantProvided);
            }
            // Lookup is scoped by tenant, so a guid that belongs to another tenant returns null.
            var rep = ReportConfigurationProvider.Instance.GetReportByGuid(reportGuid, tenantName);

            if (rep is null)
            {
                return null;
            }

            // A configuration entry whose file was deleted from disk is reported as not found,
            // returning null.
            if (File.Exists(rep.FilePath))
            {
                return new ReportInfo(
                    rep.ReportConfiguration.ReportDocumentType,
                    File.ReadAllBytes(rep.FilePath))
                {
                    ReportType = rep.ReportConfiguration.GetReportType(),
                    DateGenerated = rep.DateGenerated
                };
            }
            return null;
        }
        /// <summary>
        /// Stores the provided stream on the HDD into a known report to the system (see ReportConfigurationProvider class)
        /// </summary>
        public static string WriteReport(string reportGuid, string tenantName, Stream reportStream, ReportDocumentType reportDocType)
        {
            // Same identifier checks as GetReport, done before any directory is created.
            if (string.IsNullOrEmpty(reportGuid))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.IdentifierMissingOrInvalid);
            }
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.EmptyTenantProvided);
            }
            if (reportStream is null)
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.ReportDataNotGenerated);
            }

            //check tenant existance in the repo, if doesnt make one
            if (!Directory.Exists(Path.Combine(ReportingSettings.ReportBaseRepositoryUri, tenantName)))
            {
                // The tenant folder is created on the first write, so each tenant's reports stay
                // in their own folder.
                Directory.CreateDirectory(Path.Combine(ReportingSettings.ReportBaseRepositoryUri, tenantName));
            }
            var filePath = GetThePathToTheReport(reportGuid, tenantName, reportDocType);
            //write the report to disk
            reportStream.Seek(0, SeekOrigin.Begin);
            // File.Create overwrites an existing report with the same guid and type.
            using (var fileStream = File.Create(filePath))
            {
                // The stream is rewound first because the caller may have left it positioned at
                // the end after writing it.
                reportStream.CopyTo(fileStream);
            }
            return filePath;
        }

        /// <summary>
        /// Builds &lt;base&gt;/&lt;tenant&gt;/&lt;guid&gt;.&lt;ext&gt;, e.g. tenant "acme" and a
        /// Pdf document give acme/&lt;guid&gt;.pdf under the base folder.
        /// </summary>
        public static string GetThePathToTheReport(string reportGuid, string tenantName, ReportDocumentType reportDocType)
        {
            if (string.IsNullOrEmpty(reportGuid))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.IdentifierMissingOrInvalid);
            }
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.EmptyTenantProvided);
            }
            // Anything other than Excel is stored with the .pdf extension.
            var extension = (reportDocType == ReportDocumentType.Excel) ? ".xlsx" : ".pdf";
            //check tenant existance in the repo, if doesnt make one
            if (!Directory.Exists(Path.Combine(ReportingSettings.ReportBaseRepositoryUri, tenantName)))
            {
                // Building the path also creates the tenant folder, so callers can write to the
                // returned path directly.
                Directory.CreateDirectory(Path.Combine(ReportingSettings.ReportBaseRepositoryUri, tenantName));
            }
            return
                Path.Combine(Path.Combine(ReportingSettings.ReportBaseRepositoryUri, tenantName), reportGuid + extension);
        }
    }
}
