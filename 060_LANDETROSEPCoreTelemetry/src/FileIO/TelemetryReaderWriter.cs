using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.Telemetry.Base;
using LANDETRO.SEP.Core.Telemetry.Base.Exceptions;
using LANDETRO.SEP.Core.Telemetry.Base.Xml;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace LANDETRO.SEP.Core.Telemetry.FileIO
{
    /// <summary>
    /// Storage mechanism to store telemetry data
    /// Highlights:
    /// * Telemetry Block holds your telemetry information as xml elements
    /// * Data are stored under the telemetry logs directory in a folder per Tenant ID
    /// * For each Tenant a Module file is stored that posses telemetry information about that piece of software
    /// </summary>
    public static class TelemetryReaderWriter
    {
        static string LoggingCategory = "Telemetry";
        /// <summary>
        /// There is one lock for each file path, shared by readers and writers. Paths are
        /// case-sensitive keys, so different spellings of the same file get separate locks.
        /// </summary>
        static ConcurrentDictionary<string, ReaderWriterLock> lockMap = new ConcurrentDictionary<string, ReaderWriterLock>();
        static string fileExtension = ".bin";

        /// <summary>
        /// The same timestamp attribute is added to the element and, recursively, to every
        /// descendant. If the attribute already exists, XElement.Add throws.
        /// </summary>
        private static void ApplyDateTime(XElement source, string dateTime)
        {
            source.Add(new XAttribute(TelemetryBlock.TimestampAttributeName, dateTime));

            foreach (XElement element in source.Elements())
            {
                ApplyDateTime(element, dateTime);
            }
        }

        /// <summary>
        /// Writes a Telemetry Block to the file store under a specific tenant id and module id
        /// </summary>
        /// <param name="tenantId">Tenant ID</param>
        /// <param name="moduleId">Module ID</param>
        /// <param name="telemetryBlock">Telemetry Block that contains an XML of the information that needs to be logged</param>
        public static void WriteTelemetryWithTimestamp(string tenantId, string moduleId, TelemetryBlock telemetryBlock)
        {
            WriteTelemetry(tenantId, moduleId, TelemetrySettings.TelemetryLogsDirectory, telemetryBlock, true);
        }

        /// <summary>
        /// Writes a Telemetry Block to the file store under a specific tenant id and module id
        /// </summary>
        /// <param name="tenantId">Tenant ID</param>
        /// <param name="moduleId">Module ID</param>
        /// <param name="basePath">Path to telemetry Logs. Please use TelemetrySettings</param>
        /// <param name="telemetryBlock">Telemetry Block that contains an XML of the information that needs to be logged</param>
        /// <param name="includeTimestamp">Should the timestamp be added too the XElements when they are written</param>
        public static void WriteTelemetry(string tenantId, string moduleId, string basePath, TelemetryBlock telemetryBlock, bool includeTimestamp)
        {
            if (string.IsNullOrEmpty(tenantId))
            {
                throw new SEPTelemetryException(TelemetryErrorType.TenantIdEmpty, new ArgumentException("tenantId cannot be empty", "tenantId"));
            }

            if (string.IsNullOrEmpty(moduleId))
            {
                throw new SEPTelemetryException(TelemetryErrorType.ModuleIdEmpty, new ArgumentException("moduleId cannot be empty", "moduleId"));
            }

            if (telemetryBlock == null)
            {
                throw new SEPTelemetryException(TelemetryErrorType.TelemetryBlockNull, new ArgumentNullException("telemetryBlock"));
            }

            // The elements are enumerated once to stamp them and again to write them, which
            // assumes AsXml gives back the same instances both times.
            IEnumerable<XElement> xmlElements = telemetryBlock.AsXml();

            if (includeTimestamp)
            {
                // The timestamp is UTC and uses the invariant culture, so stored values do not
                // change with the server's locale.
                string dateTime = DateTime.UtcNow.ToString("HH:mm:ss dd-MM-yyyy", CultureInfo.InvariantCulture);

                foreach (XElement element in xmlElements)
                {
                    ApplyDateTime(element, dateTime);
                }
            }

            string filePath = Path.Combine(basePath, tenantId);
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }

            filePath = Path.Combine(filePath, moduleId);
            // The module id's own extension, if it has one, is replaced with .bin. For example,
            // "mod.a" becomes "mod.bin".
            filePath = Path.ChangeExtension(filePath, fileExtension);

            // GetOrAdd creates a new lock object on every call, but only the first one stored is
            // kept and used.
            ReaderWriterLock readerWriterLock = lockMap.GetOrAdd(filePath, new ReaderWriterLock());
            // If the lock cannot be taken within 10 seconds, this throws ApplicationException.
            // That happens before the try block, so the release in finally does not run for it.
            readerWriterLock.AcquireWriterLock(10000);

            try
            {
                Logger.Info("Initiating telemetry write for module {1} belonging to tenant {0} at {2}.", LoggingCategory, tenantId, moduleId, filePath);

                // Each element is appended as its own line, so the file is a series of XML
                // fragments with no root element.
                using (StreamWriter writer = new StreamWriter(new FileStream(filePath, FileMode.Append, FileAccess.Write, FileShare.None)))
                {
                    foreach (XElement element in xmlElements)
                    {
                        writer.WriteLine(element.ToString());
                    }
                }

                Logger.Info("Completed telemetry write for module {1} belonging to tenant {0} at {2}.", LoggingCategory, tenantId, moduleId, filePath);
            }
            catch (IOException ex)
            {
                Logger.Error("Telemetry Log Write Failed (IOException): {0}.", LoggingCategory, ex.ToString());
                throw new SEPTelemetryException(TelemetryErrorType.TelemetryWriteError, ex);
            }
            finally
            {
                readerWriterLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Reads the alotted telemetry data for a specific tenant and module
        /// </summary>
        /// <param name="tenantId">Tenant ID</param>
        /// <param name="moduleId">Module ID</param>
        /// <param name="clearWhenReady">Should the telemetry be cleared after the read</param>
        /// <returns>All elements in the telemetry file to that time</returns>
        public static IEnumerable<XElement> ReadTelemetry(string tenantId, string moduleId, bool clearWhenReady)
        {
            return ReadTelemetry(tenantId, moduleId, TelemetrySettings.TelemetryLogsDirectory, clearWhenReady);
        }

        /// <summary>
        /// Reads the alotted telemetry data for a specific tenant and module
        /// </summary>
        /// <param name="tenantId">Tenant ID</param>
        /// <param name="moduleId">Module ID</param>
        /// <param name="basePath">Path to telemetry Logs. Please use TelemetrySettings</param>
        /// <param name="clearWhenReady">Should the telemetry be cleared after the read</param>
        /// <returns>All elements in the telemetry file to that time</returns>
        public static IEnumerable<XElement> ReadTelemetry(string tenantId, string moduleId, string basePath, bool clearWhenReady)
        {
            if (string.IsNullOrEmpty(moduleId))
            {
                throw new SEPTelemetryException(TelemetryErrorType.ModuleIdEmpty, new ArgumentException("moduleId cannot be empty", "moduleId"));
            }

            if (string.IsNullOrEmpty(tenantId))
            {
                throw new SEPTelemetryException(TelemetryErrorType.TenantIdEmpty, new ArgumentException("tenantId cannot be empty", "tenantId"));
            }

            //*Construct filepath
            string filePath = Path.Combine(basePath, tenantId, moduleId);
            filePath = Path.ChangeExtension(filePath, fileExtension);

            string contents = string.Empty;

            ReaderWriterLock readerWriterLock = lockMap.GetOrAdd(filePath, new ReaderWriterLock());
            // A writer lock is taken because the file is opened with FileShare.None and may be
            // truncated, so only one reader may hold it at a time.
            readerWriterLock.AcquireWriterLock(10000);

            try
            {
                if (File.Exists(filePath))
                {
                    Logger.Info("Initiating telemetry read for module {0} at file path: {1}.", LoggingCategory, moduleId, filePath);

                    using (StreamReader reader = new StreamReader(new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None)))
                    {
                        contents = reader.ReadToEnd();

                        if (clearWhenReady)
                        {
                            // Truncating while the file is still open and under the lock means no
                            // write can land between the read and the clear.
                            reader.BaseStream.SetLength(0);
                        }
                    }

                    Logger.Info("Completed telemetry read for module {0} at file path: {1}.", LoggingCategory, moduleId, filePath);
                }
            }
            catch (IOException ex)
            {
                Logger.Error("Telemetry Log Read Failed (IOException): {0}.", LoggingCategory, ex.ToString());
                throw new SEPTelemetryException(TelemetryErrorType.TelemetryWriteError, ex);
            }
            finally
            {
                readerWriterLock.ReleaseWriterLock();
            }

            if (string.IsNullOrEmpty(contents))
            {
                return Enumerable.Empty<XElement>();
            }

            //*Read xml
            return XDocument.Parse("<_>" + contents + "</_>").Descendants()
                        .Where(element => !element.Descendants().Any());
        }
    }
}
