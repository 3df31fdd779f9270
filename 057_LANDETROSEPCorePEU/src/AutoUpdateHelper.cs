/*
 * Reads update information from the Updater library and turns it into this project's update
 * message types. Available updates come from an UpdaterTool check, installed updates and the
 * in-progress status come from UpdateSettings, and both update lists pass through ToBaseUpdateList
 * for conversion. InstallAvailableUpdates refuses to start while the stored status is in progress,
 * and InstallationFinished reads the same status. GetManualMajorUpgrade separately looks for an
 * Upgrade folder with an XML build-info file beside the working directory's parent.
 */
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.Common.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using Updater;

namespace LANDETRO.SEP.Core.PEU
{
    public class AutoUpdateHelper
    {
        /// <summary>
        /// Passed as the second argument to every Logger call in this class.
        /// </summary>
        private const String category = "AutoUpdateHelper";

        /// <summary>
        /// Gets the available updates asynchronous.
        /// </summary>
        public async static Task<UpdatesListMessage> GetAvailableUpdates()
        {
            // Any failure returns a message whose Updates is never assigned, which differs from
            // the explicit empty list returned when Check reports nothing new.
            try
            {
                using (UpdaterTool updater = new UpdaterTool(new ProgressCallback(UpdaterProgress)))
                {
                    // GetNewUpdates is only called after Check returns true, inside the same
                    // UpdaterTool instance, which is disposed after the list is converted.
                    if (await updater.Check() == true)
                    {
                        UpdateEntry[] updates = await updater.GetNewUpdates();

                        return new UpdatesListMessage()
                        {
                            Updates = ToBaseUpdateList(updates)
                        };
                    }
                    else
                    {
                        return new UpdatesListMessage()
                        {
                            Updates = new List<Update>()
                        };
                    }

                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to check for new updates: {0}", category, ex.ToString());
                return new UpdatesListMessage();
            }
        }

        /// <summary>
        /// Gets the installed updates asynchronous.
        /// </summary>
        public static Task<UpdatesListMessage> GetInstalledUpdates()
        {
            // The synchronous UpdateSettings read runs inside a task started with
            // Task.Factory.StartNew, which uses the current task scheduler.
            return Task.Factory.StartNew<UpdatesListMessage>(() =>
                                                                {
                                                                    try
                                                                    {
                                                                        Logger.Info("GetInstalledUpdates >>", category);

                                                                        using (UpdateSettings updateSettings = new UpdateSettings())
                                                                        {
                                                                            Logger.Info("GetInstalledUpdates - check InstalledUpdates ...", category);

                                                                            // If InstalledUpdates is null, the foreach in
                                                                            // ToBaseUpdateList throws, and the catch below
                                                                            // returns a message with Updates unassigned.
                                                                            UpdateEntry[] updates = updateSettings.InstalledUpdates;

                                                                            Logger.Info("GetInstalledUpdates - create UpdatesListMessage", category);

                                                                            var retVal = new UpdatesListMessage()
                                                                                                {
                                                                                                    Updates = ToBaseUpdateList(updates)
                                                                                                };

                                                                            Logger.Info("GetInstalledUpdates - UpdateSettings <<", category);

                                                                            return retVal;
                                                                        }
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        Logger.Error("Failed to check for installed updates: {0}", category, ex.ToString());
                                                                        return new UpdatesListMessage();
                                                                    }
                                                                });
        }

        /// <summary>
        /// Installs the available updates.
        /// </summary>
        public static void InstallAvailableUpdates()
        {
            // The status is read once and the settings object is disposed before Start is called;
            // unlike the other public methods, no exception here is caught, so the refusal reaches
            // the caller.
            using (UpdateSettings updateSettings = new UpdateSettings())
            {
                if (updateSettings.Status.value == UpdateSettings.UpdaterStatus.StatusType.inProgress)
                    throw new Exception("Another updating operation is in progress!");
            }

            IndependentUpdaterTool.Start(false);
        }

        private static List<Update> ToBaseUpdateList(UpdateEntry[] updates)
        {
            List<Update> baseUpdates = new List<Update>();

            // Iterating a null array throws a NullReferenceException, so callers must catch it, as
            // both public list methods do.
            foreach (var update in updates)
            {
                baseUpdates.Add(new Update()
                                    {
                                        Name = update.name,
                                        Number = update.patchNumber,
                                        ReleaseDate = update.date,
                                        FileName = update.fileName,
                                        Size = update.updateSize,
                                        Classification = (UpdateClassification)update.updateStatus,
                                        Description = update.description,
                                        Info = update.updateInfo
                                    });
            }
            return baseUpdates;
        }

        /// <summary>
        /// Determines whether the installation has finished.
        /// </summary>
        public static bool InstallationFinished()
        {
            try
            {
                using (UpdateSettings updateSettings = new UpdateSettings())
                {
                    // Any status other than inProgress counts as finished.
                    return updateSettings.Status.value != UpdateSettings.UpdaterStatus.StatusType.inProgress;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to check for installed updates: {0}", category, ex.ToString());
                // Returning false on error means a caller polling this method keeps waiting when
                // the status cannot be read.
                return false;
            }
        }

        /// <summary>
        /// Gets the manual major upgrade.
        /// </summary>
        public static ManualMajorUpgrade GetManualMajorUpgrade()
        {
            ManualMajorUpgrade manualMajorUpgrade = new ManualMajorUpgrade();
            try
            {
                // The path is built from the process working directory, not the executable's
                // location, for example a working directory of C:\App\bin gives C:\App\Upgrade.
                DirectoryInfo mainFolder = new DirectoryInfo(Directory.GetCurrentDirectory() + "\\..");
                String upgradeDirPath = mainFolder.FullName + "\\Upgrade";
                // A missing Upgrade directory or XML file returns the untouched default object
                // without logging.
                if (Directory.Exists(upgradeDirPath) == true)
                {
                    string xmlPath = upgradeDirPath + "\\ogbuildinfo.xml"; // using '\\' because it is Windows based
                    if (File.Exists(xmlPath) == false)
                    {
                        // xml file not found
                        return manualMajorUpgrade;
                    }
                    string fileText = File.ReadAllText(xmlPath);
                    var xDoc = new XmlDocument();
                    // With no resolver, external DTDs and entities referenced by the file are not
                    // fetched.
                    xDoc.XmlResolver = null;
                    xDoc.LoadXml(fileText);
                    // Both XPath expressions are absolute, so the document's root element must be
                    // named Upgrade for either node to be found.
                    var versionNode = xDoc.DocumentElement.SelectSingleNode("/Upgrade/Version");
                    var infoNode = xDoc.DocumentElement.SelectSingleNode("/Upgrade/Info");

                    // FolderPath is set only after both nodes are selected, so a malformed XML
                    // file leaves every field at its default.
                    // If either node is missing, the null throws here and the catch logs it;
                    // FolderPath has not been set by then and keeps its default.
                    string version = versionNode.InnerText;
                    string info = infoNode.InnerText;
                    manualMajorUpgrade.Version = version;
                    manualMajorUpgrade.Info = info;
                    manualMajorUpgrade.FolderPath = upgradeDirPath;

                    Logger.Info("GetManualMajorUpgrade() - FolderPath: {0}, Version: {1}, Info: {2}",
                                category, manualMajorUpgrade.FolderPath, manualMajorUpgrade.Version, manualMajorUpgrade.Info);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to get manual major upgrade: {0}", category, ex.ToString());
            }
            return manualMajorUpgrade;
        }

        /// <summary>
        /// Supplied to UpdaterTool as its progress callback; the reported operation and percentage
        /// are not used.
        /// </summary>
        private static void UpdaterProgress(OperationType operationType, int progress)
        {
        }
    }
}
