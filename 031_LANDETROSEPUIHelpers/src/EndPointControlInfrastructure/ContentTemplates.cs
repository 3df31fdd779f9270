using LANDETRO.SEP.UI.Models.Group.Policies;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Xml.Linq;

namespace LANDETRO.SEP.UI.Helpers.EndPointControlInfrastructure
{
    /// <summary>
    /// A class that manages content templates
    /// </summary>
    public static class ContentTemplates
    {
        /// <summary>
        /// The category
        /// </summary>
        private const string CATEGORY = "ContentTemplates";

        /// <summary>
        /// The dictionary file extension
        /// </summary>
        public const string DictionaryFileExtension = ".dct";

        /// <summary>
        /// The location of the ui content templates file
        /// </summary>
        private static string uiContentTemplatesFilename;

        /// <summary>
        /// The location of the program data content templates file
        /// </summary>
        private static string programDataContentTemplatesFilename;

        /// <summary>
        /// The location of the program data dictionary files
        /// </summary>
        private static string pathToProgramDataDictionaries;

        /// <summary>
        /// The location of the ui dictionary files
        /// </summary>
        private static string pathToUIDictionaries;

        /// <summary>
        /// Determines whether the templates have been loaded or not
        /// </summary>
        private static bool _notLoaded;

        /// <summary>
        /// Synchronizes loading of the templates
        /// </summary>
        private static readonly object _loadLock = new object();

        /// <summary>
        /// Logs the error message
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="ex">The ex.</param>
        private static void LogError(string msg, Exception ex = null)
        {
            //Trace statements are compiled out of the build when the compilation constant TRACE is not defined.
            Trace.WriteLine(ex == null ? string.Format("ERROR: {0}", msg) : string.Format("ERROR: {0} - {1}", msg, ex), CATEGORY);
        }

        /// <summary>
        /// Logs the info message
        /// </summary>
        /// <param name="msg">The MSG.</param>
        private static void LogInfo(string msg)
        {
            //Trace statements are compiled out of the build when the compilation constant TRACE is not defined.
            Trace.WriteLine(string.Format("Info: {0}", msg), CATEGORY);
        }

        /// <summary>
        /// Initializes the <see cref="ContentTemplates"/> class.
        /// </summary>
        static ContentTemplates()
        {
            uiContentTemplatesFilename = HttpContext.Current.Server.MapPath("~/Content/xml/ContentTemplates.xml");
            programDataContentTemplatesFilename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LANDETRO", "AlraDex",
                "Content Templates", "xml", "ContentTemplates.xml");
            pathToProgramDataDictionaries = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LANDETRO",
                "AlraDex", "Content Templates", "Dictionaries");
            pathToUIDictionaries = HttpContext.Current.Server.MapPath("~/Content/dictionaries");
            _notLoaded = true;
            Templates = new List<ContentTemplateModel>();
        }

        /// <summary>
        /// gets the available templates
        /// </summary>
        public static List<ContentTemplateModel> Templates { get; set; }

        /// <summary>
        /// Gets the path to program data dictionaries.
        /// </summary>
        /// <value>
        /// The path to program data dictionaries.
        /// </value>
        public static string PathToProgramDataDictionaries
        {
            get { return pathToProgramDataDictionaries; }
        }

        /// <summary>
        /// Gets the users UI content templates filename.
        /// </summary>
        /// <value>
        /// The users UI content templates filename.
        /// </value>
        public static string UIContentTemplatesFilename
        {
            get { return uiContentTemplatesFilename; }
        }

        /// <summary>
        /// Gets the program data content templates filename.
        /// </summary>
        /// <value>
        /// The program data content templates filename.
        /// </value>
        public static string ProgramDataContentTemplatesFilename
        {
            get { return programDataContentTemplatesFilename; }
        }

        /// <summary>
        /// Gets the path to user UI dictionaries.
        /// </summary>
        /// <value>
        /// The path to user UI dictionaries.
        /// </value>
        public static string PathToUIDictionaries
        {
            get { return pathToUIDictionaries; }
        }
        /// <summary>
        /// Loads the templates from the <see cref="ProgramDataContentTemplatesFilename" /> and <see cref="UIContentTemplatesFilename" /> files
        /// </summary>
        public static void Load()
        {
            lock (_loadLock)
            if (_notLoaded)
            {
                try
                {
                    //load program data templates if they exist
                    if (File.Exists(programDataContentTemplatesFilename))
                    {
                        using (var templatesStream = new FileStream(programDataContentTemplatesFilename, FileMode.Open, FileAccess.Read))
                        {
                            var templatesXml = XDocument.Load(templatesStream);
                            Templates = templatesXml.Element("Templates").Descendants("Template")
                                                    .Select(element =>
                                                    {
                                                        Guid id = Guid.Empty;
                                                        TemplateTypeModel type = default(TemplateTypeModel);
                                                        Guid.TryParse(element.Attribute("id").Value, out id);
                                                        Enum.TryParse(element.Attribute("type").Value, true, out type);
                                                        return new ContentTemplateModel
                                                        {
                                                            Description = element.Attribute("description").Value,
                                                            Guid = id.ToString(),
                                                            Name = element.Attribute("name").Value,
                                                            Type = type,
                                                            Value = element.Value
                                                        };
                                                    }).ToList();
                        }
                    }

                    //load UI templates making sure not to replace the program data templates that have been loaded
                    using (new FileStream(uiContentTemplatesFilename, FileMode.Open, FileAccess.Read))
                    {
                        var templatesXml = XDocument.Load(uiContentTemplatesFilename);
                        Templates.AddRange(templatesXml.Element("Templates").Descendants("Template")
                                                       .Select(element =>
                                                       {
                                                           Guid id = Guid.Empty;
                                                           TemplateTypeModel type = default(TemplateTypeModel);
                                                           Guid.TryParse(element.Attribute("id").Value, out id);
                                                           Enum.TryParse(element.Attribute("type").Value, true, out type);
                                                           return new ContentTemplateModel
                                                           {
                                                               Description = element.Attribute("description").Value,
                                                               Guid = id.ToString(),
                                                               Name = element.Attribute("name").Value,
                                                               Type = type,
                                                               Value = element.Value
                                                           };
                                                       }));
                    }
                    Templates = Templates.Distinct(new ContentTemplateModelComparer()).ToList();
                    _notLoaded = false;
                }
                catch (Exception ex)
                {
                    LogError(string.Format("Failed to load content templates from xml with error {0}", ex.Message));
                    Templates = new List<ContentTemplateModel>();
                }
            }
        }

        /// <summary>
        /// Saves the templates to the <see cref="ProgramDataContentTemplatesFilename"/> file. It also creates the directory structure needed
        /// </summary>
        public static void Save()
        {
            if (Templates == null || Templates.Count == 0)
            {
                return;
            }
            string ContentTemplatesDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LANDETRO", 
                "AlraDex", "Content Templates", "xml");
            if (!Directory.Exists(ContentTemplatesDirectory))
            {
                Directory.CreateDirectory(ContentTemplatesDirectory);
            }
            using (var templatesStream = new FileStream(programDataContentTemplatesFilename, FileMode.Create, FileAccess.Write))
            {
                var xdoc = new XDocument(
                            new XDeclaration("1.0", "UTF-8", "yes"),
                            new XElement("Templates",
                                    Templates.Select(template =>
                                    {
                                        Guid id = Guid.Empty;
                                        if (!Guid.TryParse(template.Guid, out id))
                                        {
                                            id = Guid.NewGuid();
                                        }
                                        return new XElement("Template",
                                            new XAttribute("id", id.ToString()),
                                            new XAttribute("name", template.Name),
                                            new XAttribute("description", template.Description),
                                            new XAttribute("type", template.Type),
                                            new XCData(template.Value)
                                            );
                                    })
                                    )
                            );
                xdoc.Save(templatesStream);
                templatesStream.Flush();
            }
        }

        /// <summary>
        /// Gets the selectable dictionary names from the files present in the ContentTemplates dictionary folders
        /// </summary>
        /// <returns>
        /// The dictionary names from the associated file names
        /// </returns>
        public static List<string> GetDictionaryNames()
        {
            //Add the dictionary files present in the SEP UI Installation directory
            var dictionaryNames = Directory.EnumerateFiles(pathToUIDictionaries)
                                           .Select(file => Path.GetFileNameWithoutExtension(file).Replace('_', ' '))
                                           .ToList();
            //Add the imported dictionary file names from the ProgramData
            if (Directory.Exists(PathToProgramDataDictionaries))
            {
                //get all dictionary files from the content templates dictionary directory
                var dictionaryFiles = Directory.EnumerateFiles(PathToProgramDataDictionaries)
                                               .Where(file => Path.GetExtension(file).Equals(DictionaryFileExtension, StringComparison.InvariantCultureIgnoreCase));

                dictionaryNames.AddRange(dictionaryFiles.Select(fname => Path.GetFileNameWithoutExtension(fname)));
            }
            return dictionaryNames;
        }

        /// <summary>
        /// Imports the dictionary file
        /// </summary>
        /// <param name="importedDictionaryFile">The imported dictionary file.</param>
        public static void ImportDictionaryFile(HttpPostedFileBase importedDictionaryFile)
        {
            if (importedDictionaryFile == null)
            {
                return;
            }
            if (!Directory.Exists(PathToProgramDataDictionaries))
            {
                Directory.CreateDirectory(PathToProgramDataDictionaries);
            }
            string destinationPath = Path.Combine(PathToProgramDataDictionaries, Path.GetFileName(importedDictionaryFile.FileName));
            using (BinaryReader b = new BinaryReader(importedDictionaryFile.InputStream))
            using (var fs = File.Create(destinationPath))
            {
                byte[] chunk = new byte[1024];
                var readBytes = 0;
                do
                {
                    readBytes = b.Read(chunk, 0, 1024);
                    fs.Write(chunk, 0, readBytes);
                }
                while (readBytes > 0);
            }
        }

        /// <summary>
        /// Checks if the file exists in the selected template directory
        /// </summary>
        /// <param name="importedDictionaryFile">The imported dictionary file.</param>
        /// <returns>true if file exists; false otherwise</returns>
        public static bool CheckDictionaryFileExists(HttpPostedFileBase importedDictionaryFile)
        {
            var filename = Path.Combine(pathToUIDictionaries, Path.GetFileName(importedDictionaryFile.FileName).Replace(' ', '_'));
            if (File.Exists(filename))
            {
                return true;
            }
            filename = Path.Combine(pathToProgramDataDictionaries, Path.GetFileName(importedDictionaryFile.FileName));
            return File.Exists(filename);
        }

        /// <summary>
        /// Gets the file name associated with the selected dictionary
        /// </summary>
        /// <param name="dictionaryName">Name of the dictionary file.</param>
        /// <returns>the file name associated with the selected dictionary name</returns>
        /// <exception cref="System.IO.FileNotFoundException">The file associated with dictionary name not found. Invalid dictionary name.</exception>
        public static string RetrieveDictionaryFilename(string dictionaryName)
        {
            var dictionaryFilename = Path.Combine(pathToUIDictionaries, dictionaryName.Replace(' ', '_') + DictionaryFileExtension);
            if (IsDirectlyInFolder(dictionaryFilename, pathToUIDictionaries) && File.Exists(dictionaryFilename))
            {
                return dictionaryFilename;
            }

            dictionaryFilename = Path.Combine(pathToProgramDataDictionaries, dictionaryName + DictionaryFileExtension);
            if (IsDirectlyInFolder(dictionaryFilename, pathToProgramDataDictionaries) && File.Exists(dictionaryFilename))
            {
                return dictionaryFilename;
            }
            throw new FileNotFoundException("The file associated with dictionary name not found. Invalid dictionary name.");
        }

        /// <summary>
        /// Determines whether the file lies directly in the specified folder
        /// </summary>
        /// <param name="path">The file path.</param>
        /// <param name="folder">The folder.</param>
        /// <returns>true if the file's parent folder is the specified folder; false otherwise</returns>
        private static bool IsDirectlyInFolder(string path, string folder)
        {
            string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string parent = Path.GetDirectoryName(Path.GetFullPath(path));
            return parent != null && string.Equals(parent.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), fullFolder, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Compares <see cref="ContentTemplateModel"/> instances for equality
    /// </summary>
    public class ContentTemplateModelComparer : IEqualityComparer<ContentTemplateModel>
    {
        public bool Equals(ContentTemplateModel x, ContentTemplateModel y)
        {
            if (string.IsNullOrWhiteSpace(x.Guid) || string.IsNullOrWhiteSpace(y.Guid))
            {
                return false;
            }
            return x.Guid.Equals(y.Guid, StringComparison.InvariantCultureIgnoreCase);
        }

        public int GetHashCode(ContentTemplateModel obj)
        {
            return (obj.Guid).GetHashCode();
        }

    }
}
