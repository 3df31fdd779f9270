using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.Telemetry.Base;
using LANDETRO.SEP.Core.Telemetry.Base.Exceptions;
using LANDETRO.SEP.Core.Telemetry.Base.Xml;
using LANDETRO.SEP.Core.Telemetry.Extensions;
using LANDETRO.SEP.Core.Telemetry.FileIO;

namespace LANDETRO.SEP.Core.Telemetry.Reporting
{
    /// <summary>
    /// Rebuilds one XML report from the per-tenant .bin files under basePath, merging values that
    /// share the same element path.
    /// </summary>
    public class TelemetryReportConstructor
    {
        private static string TextConcatenator = ", ";
        private static string LoggingCategory = @"Telemetry";
        private static string PlatformInfoTenantName = @".Platform";
        private static string StructureFileCommentStart = @"<!--";

        /// <summary>
        /// The base path that contains all the tenant file folder paths 
        /// </summary>
        private readonly string basePath;

        /// <summary>
        /// The directory must exist at construction; a missing path throws with an inner
        /// ArgumentException naming basePath.
        /// </summary>
        public TelemetryReportConstructor(string basePath)
        {
            if (Directory.Exists(basePath))
            {
                this.basePath = basePath;
            }
            else
            {
                throw new SEPTelemetryException( TelemetryErrorType.InvalidTelemetryBasePath,
                    new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,"The path {0} is not a valid directory", basePath), "basePath"));
            }
        }

        /// <summary>
        /// The flow of data is as follows -
        /// 
        ///  * First we start read the directory names inside the configured base directory
        ///  * For loop - iterate over directory name is the current Tenant Name
        ///  * For loop - iterate over each .bin file inside the tenant directory
        ///  * Retrieve the module name from the file name (without its extension)
        ///  * Retrieve the data from the file and populate an x element
        ///  * For loop - iterate over the elements - returning the ones which are leafs (do not have any descendants as a list)
        /// 
        ///  * First method to be called is GenerateReport
        /// </summary>
        /// <returns>The generated report</returns>
        public XDocument GenerateReport()
        {
            Logger.Info(@"Initializing report generation.", LoggingCategory);

            // This dictionary contains the telemetry information for all tenants - TenantId as key and a list
            // of TelemetryInfo elements as Value 
            // 
            // The value element is defined with as a nested dictionary - to allow the accumulators as per the requirement
            // of the telemetry data. Each module uses a system string as the key to append the statistic attributes to.
            //
            // i.e: the Module key will hold a list of InfoType.Accumulative , effectively accumulating newly added data to 
            // existing data.
            var telemetryReport = new Dictionary<string, Dictionary<string, List<TelemetryInfo>>>();

            // moduleName stays empty only when no tenant folder contains a .bin file, which is how
            // an empty report is detected below.
            var moduleName = string.Empty;

            foreach (var currentTenantId in Directory.GetDirectories(basePath))
            {
                var tenantId = Path.GetFileName(currentTenantId);
                Logger.Info(@"Collating report for tenant {0}.", LoggingCategory, tenantId);

                // Collect all the files in the directory
                // and iterate over each file over the files
                foreach (var currentFile in Directory.GetFiles(currentTenantId, @"*.bin"))
                {
                    // The file name without ".bin" is the module id passed back to the reader.
                    moduleName = Path.GetFileNameWithoutExtension(currentFile);
                    Logger.Info(@"Initializing report generation for module {0} belonging to tenant {1}.", LoggingCategory, moduleName, tenantId);

                    // Read the file into an xml element collection
                    var fileContent = GetFileContent(tenantId, moduleName, basePath);

                    // extract the telemetry information from the X Element collection
                    var structuredData = GetTelemetryInfo(fileContent);

                    // Use the extracted telemetry data to populate the telemetry report
                    PopulateTelemetryDictionary(telemetryReport, structuredData, tenantId);
                }
            }

            // An empty XDocument has no root, so callers must check before reading Root.
            if (string.IsNullOrEmpty(moduleName))
            {
                Logger.Info(@"Completed report generation, but no telemetry information found.", LoggingCategory);
                return new XDocument();
            }

            // The report block is converted to XML and parsed back to produce a standalone
            // XDocument from its first element.
            var telemetryXml =  ConstructReport(telemetryReport).AsXml().First().ToString();
            Logger.Info(@"Completed report generation.", LoggingCategory);

            return XDocument.Parse(telemetryXml);
        }

        /// <summary>
        ///        
        ///  * For loop - iterate over the leaf XElements read from the file
        ///    * Extract the InfoType   - Enum.Parse of the information attribute
        ///    * Extract the Timestamp  - exact parse of the timestamp attribute
        ///    * Extract the value      - Element.Value
        ///    * Construct the Path     - Extension Method
        ///    * Construct Telemetry Info Element from InfoType,Timestamp, Value, Path
        ///    * Add it to returning list
        /// 
        /// </summary>
        /// <param name="xElements">The elements read from a telemetry file</param>
        /// <returns>The telemetry information of the leaf elements</returns>
        protected IEnumerable<TelemetryInfo> GetTelemetryInfo(IEnumerable<XElement> xElements)
        {
            //Filter the list to extract only leafs  - then project an information class
            return xElements.Where(element => !element.Descendants().Any()).Select(element =>
            {
                // A missing information or timestamp attribute dereferences null and is reported
                // as malformed XML; a bad enum or date format throws unwrapped.
                try
                {
                    return new TelemetryInfo
                    {
                        InformationType = (InfoType)Enum.Parse(typeof(InfoType), element.Attribute(TelemetryBlock.InformationAttributeName).Value),
                        Timestamp = DateTime.ParseExact(element.Attribute(TelemetryBlock.TimestampAttributeName).Value, "HH:mm:ss dd-MM-yyyy", CultureInfo.InvariantCulture),
                        Path = element.PathToRoot(),
                        Value = XmlConvert.DecodeName(element.Value)
                    };
                }
                catch (NullReferenceException e)
                {
                    throw new SEPTelemetryException(TelemetryErrorType.MissingTelemetryAttribute, e);
                }
            }).ToList();
        }
        
        /// <summary>
        /// Depending on TelemetrySettings.PurgeLogsOnTransmission the reader may also purge the
        /// stored logs, so calling this again may return less data.
        /// </summary>
        protected IEnumerable<XElement> GetFileContent(string tenantId, string moduleId, string path)
        {
            return TelemetryReaderWriter.ReadTelemetry(tenantId, moduleId, path, TelemetrySettings.PurgeLogsOnTransmission);
        }


        /// <summary>
        /// Take the modules information and construct a dictionary
        /// IF the dictionary does not contain the Module name
        ///   Initiate a list of TelemetryInfo
        ///   Add each element in the module list to a dictionary item with key current module name
        /// Else
        ///   Take The first value out of the list. if its a string type, concatenate to its value
        ///      else add them toghether - downcasting as a double
        /// </summary>
        /// <param name="rawData"></param>
        /// <param name="telemetryReport"></param>
        /// <param name="tenantId"></param>
        protected void PopulateTelemetryDictionary(Dictionary<string, Dictionary<string, List<TelemetryInfo>>> telemetryReport, IEnumerable<TelemetryInfo> rawData, string tenantId)
        {
            if(telemetryReport == null)
            {
                throw new SEPTelemetryException(TelemetryErrorType.TelemetryReportIsNull,
                    new ArgumentNullException("telemetryReport cannot be null.", "telemetryReport"));
            }

            if (rawData == null)
            {
                throw new SEPTelemetryException(TelemetryErrorType.TelemetryDataIsNull,
                    new ArgumentNullException("rawData cannot be null.", "rawData"));
            }

            if(string.IsNullOrEmpty(tenantId))
            {
                throw new SEPTelemetryException(TelemetryErrorType.TenantIdEmpty, 
                    new ArgumentNullException("tenantId cannot be null or empty.", "tenantId"));
            }

            // Each tenant gets its own field dictionary keyed by the element's path to root.
            if (!telemetryReport.ContainsKey(tenantId))
            {
                telemetryReport.Add(tenantId, new Dictionary<string, List<TelemetryInfo>>());
            }

            foreach (var item in rawData)
            {
                //The field within the tenant report that will be either appended to 
                //or replaced.
                var telemetryField = item.Path;

                //For the current data element, retrieve its tenant based dictionary
                //and work in accumulator/last elements   
                var tenantDictionary = telemetryReport[tenantId];

                // Only the first stored entry is compared; newer information replaces it,
                // statistics are added onto it, and mixed types keep the stored value.
                if (tenantDictionary.ContainsKey(telemetryField))
                {
                    //If the type is INFO_INFORMATION, then we simply replace the results:
                    //as INFO_INFORMATION are not concatenated or accumulated.
                    var storedTelemetryInfo = tenantDictionary[telemetryField].First();

                    //For information types, save the newer only if its timestamp is
                    //is later than the existing timestamp
                    if ((storedTelemetryInfo.InformationType == InfoType.Daily && item.InformationType == InfoType.Daily) &&
                         storedTelemetryInfo.Timestamp < item.Timestamp)
                    {
                        //Information only replacement
                        tenantDictionary[telemetryField].Clear();
                        tenantDictionary[telemetryField].Add(item);
                    }
                    else if ((storedTelemetryInfo.InformationType == InfoType.Daily && item.InformationType == InfoType.Daily) &&
                        storedTelemetryInfo.Timestamp == item.Timestamp)
                    {
                        // With equal timestamps the new entry is appended alongside the stored one,
                        // so both values appear in the report.
                        tenantDictionary[telemetryField].Add(item);
                    }
                    else if (storedTelemetryInfo.InformationType == InfoType.Accumulative)
                    {
                        //Accumulator types
                        storedTelemetryInfo.Value = ReportAccumulator.Accumulate(storedTelemetryInfo.Value,
                            item.Value, TextConcatenator);
                    }
                }
                else
                {
                    //Add it if the dictionary doesnt contain it.
                    var tenantTelemetryList = new List<TelemetryInfo> {item};
                    // The first occurrence of a path is kept as is, whatever its type.
                    tenantDictionary.Add(item.Path, tenantTelemetryList);
                }
            }
        }

        /// <summary>
        /// Builds one block per tenant, writing only fields whose path ends with a line of the
        /// embedded report structure.
        /// </summary>
        protected TelemetryBlock ConstructReport(Dictionary<string, Dictionary<string, List<TelemetryInfo>>> telemetryData)
        {
            if(telemetryData == null)
            {
                throw new SEPTelemetryException(TelemetryErrorType.TelemetryDataIsNull, new ArgumentNullException(@"telemetryData cannot be null.", "telemetryData"));
            }

            //Get the collection that defines the report structure
            var reportElements = GetReportStructure();

            //Define the main data block containing the full report
            var reportData = new TelemetryBlock(InfoType.Daily, '/');

            foreach (var tenantId in telemetryData.Keys)
            {
                //Retrieves the inner dictionary that contains the report entries.
                var tenantData = telemetryData[tenantId];

                // Each tenant gets a group block; platform data keeps its own paths without the
                // "Tenant/" prefix or a TenantName entry.
                var tenantBlock = new TelemetryBlock(InfoType.Daily, '/');
                var path = string.Empty;

                //TenantName is not being used for the platform information, as that information is separately
                //processed by the reporting engine
                if (!tenantId.StartsWith(PlatformInfoTenantName))
                {
                    tenantBlock.PropertyBag.Add(@"Tenant/TenantName", tenantId);
                    path = @"Tenant/";
                }

                //Parse the data structure and map the values retrieved from the list
                //to the report structure
                foreach (var reportElement in reportElements)
                {
                    // Override explanation - 
                    // we cant simply do a getvalue call to the dictionary because we construct our
                    // dictionary with the unique path to the element - if we do a getvalue
                    // then it will retrieve a different key than the one expected
                    // 
                    // In addition, we cannot simply use ContainsKey because we dont have full information
                    // about the path, so iterate it and just used EndsWith which has been more
                    // reliable.
                    foreach (var tenantField in tenantData.Keys)
                    {
                        // Matching is by suffix, so a structure line of "Cores" also matches
                        // "Platform/Cores"; only the first matching field per line is used.
                        if (tenantField.EndsWith(reportElement))
                        {
                            foreach (var element in tenantData[tenantField])
                            {
                            // Every entry in that field's list is written, so a field holding
                            // two entries produces two elements.
                            tenantBlock.PropertyBag.Add(path + reportElement, element.Value);
                        }
                        break;
                    }
                }
                }

                //Again the platform data is written as it is from the Collector, and not a business
                //constructed model like the one used with regular data.
                if (!tenantId.StartsWith(PlatformInfoTenantName))
                {
                    // Regular tenants are added under "Data/Tenants", platform data directly under
                    // "Data".
                    reportData.PropertyBag.Add(@"Data/Tenants", tenantBlock);
                } else
                {
                    reportData.PropertyBag.Add(@"Data", tenantBlock);
                }
                
            }

            return reportData;
        }

        /// <summary>
        /// Reads the report layout from the embedded resource, one path per line; lines starting
        /// with "&lt;!--" are treated as comments and skipped.
        /// </summary>
        protected IEnumerable<string> GetReportStructure()
        {
            var paths = new List<string>();
            using (var reader = new StreamReader(typeof (TelemetryReportConstructor).Assembly.GetManifestResourceStream("LANDETRO.SEP.Core.Telemetry.Resources.ReportStructure.txt")))
            {
                var path = string.Empty;
                while ((path = reader.ReadLine()) != null)
                {
                    if (!path.StartsWith(StructureFileCommentStart))
                    {
                        paths.Add(path);
                    }
                }
            }

            return paths;
        }
    }
}
