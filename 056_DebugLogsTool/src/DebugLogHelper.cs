/*
 * Switches an installed application's debug mode on and off and handles its debug logs. Debug mode
 * has two parts: a "Debug" value in two registry keys, and a trace listener "add" element in each
 * configured XML config file. DebugStatus reads both parts back. The constructor decides once
 * whether the registry keys sit in the native or the Wow6432Node view, and every registry method
 * branches on that choice. The registry "Path" value gives the installation path, which is the
 * base for the config files, the debug folders and the backup folder. Services and IIS application
 * pools can be stopped and restarted, and progress goes to a shared BackgroundWorker.
 */
namespace DebugLogsTool
{
	using System;
	using System.Collections.Generic;
	using System.Configuration;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.IO;
	using System.IO.Packaging;
	using System.Linq;
	using System.Reflection;
	using System.ServiceProcess;
	using System.Threading;
	using System.Windows;
	using System.Xml;
	using Microsoft.Win32;
	
	/// <summary>
	/// Class DebugLogHelper.
	/// </summary>
    public class DebugLogHelper
	{
		/// <summary>
		/// Category passed with every Trace.WriteLine in this class, so its messages can be
		/// filtered together.
		/// </summary>
		private const string CAT = "DebugHelper";
		/// <summary>
		/// Set only by the constructor. When true, every registry method uses the Wow6432Node
		/// paths; otherwise it uses the native paths.
		/// </summary>
		private bool isInstalledWow64Node = false;
		/// <summary>
		/// Cache for GetSetLanguage, which reads the registry only while this is still empty and
		/// then keeps the value for the life of the process.
		/// </summary>
		private static string installationLanguage = string.Empty;
		/// <summary>
		/// Backing store for Culture. SetCulture applies it and clears it again when the name
		/// cannot be turned into a CultureInfo.
		/// </summary>
		private static string culture = "";
		/// <summary>
		/// Read once per instance and parsed with int.Parse as whole minutes at every service wait.
		/// A missing or non-numeric setting throws only when a service actually has to be waited
		/// on.
		/// </summary>
		private string time = ConfigurationManager.AppSettings["ServiceTimeout"];
		/// <summary>
		/// Set by CopyFiles when copying or zipping any file fails. BackupDebugFolder resets it
		/// before each folder and reads it to decide whether that folder's logs may be deleted.
		/// </summary>
		private bool copyFailed = false;
		
		/// <summary>
		/// The main registry key (32-bit node).
		/// </summary>
		private static string registryMainKey32 = string.Format(@"SOFTWARE\LANDETRO\ALRADEX{0}", AlraDexVersion);
		
		/// <summary>
		/// The web registry key (32-bit node).
		/// </summary>
		private static string registryWebKey32 = string.Format(@"SOFTWARE\LANDETRO\ALRADEX{0}\Web", AlraDexVersion);
		
		/// <summary>
		/// The main registry key (Wow6432Node).
		/// </summary>
		private static string registryMainKey64 = string.Format(@"SOFTWARE\Wow6432Node\LANDETRO\ALRADEX{0}", AlraDexVersion);
		
		/// <summary>
		/// The web registry key (Wow6432Node).
		/// </summary>
		private static string registryWebKey64 = string.Format(@"SOFTWARE\Wow6432Node\LANDETRO\ALRADEX{0}\Web", AlraDexVersion);
		/// <summary>
		/// Same text as registryMainKey32 but kept per instance. The constructor, CheckListeners
		/// and GetInstallationPath use it to find the "Path" value.
		/// </summary>
		private string registryInst32 = string.Format(@"SOFTWARE\LANDETRO\ALRADEX{0}", AlraDexVersion);
		/// <summary>
		/// Wow6432Node counterpart of registryInst32, used when the constructor found no native
		/// key.
		/// </summary>
		private string registryInst64 = string.Format(@"SOFTWARE\Wow6432Node\LANDETRO\ALRADEX{0}", AlraDexVersion);

		/// <summary>
		/// Initializes a new instance of the <see cref="DebugLogHelper" /> class.
		/// </summary>
		public DebugLogHelper()
		{
			// ReadRegistry opens with write access, so a permission error can land here as well as
			// a missing key. In that case the exception is only traced and isInstalledWow64Node
			// keeps its default of false.
			try
			{
				using (RegistryKey key = ReadRegistry(registryInst32))
				{
					if (key != null)
					{
						this.isInstalledWow64Node = false;
					}
					else
					{
						// A missing native key is taken to mean the Wow6432Node key holds the
						// installation. That key is not checked here, so later reads can still get
						// null and return false or -1.
						this.isInstalledWow64Node = true;
					}
				}
			}
			catch (Exception exc)
			{
				Trace.WriteLine("error: DebugLogHelper()" + exc.Message, CAT);
			}
		}

		/// <summary>
		/// Gets the IIS serviceInfo Instance.
		/// </summary>
		/// <value>The serviceInfo.</value>
        public InternetInfoService infoService
		{
			get
			{
				// Each access builds a new object, so the two pool calls in StopServices and
				// StartServices each work on their own instance.
				return new InternetInfoService();
			}
		}
		/// <summary>
		/// Gets the AlraDex version.
		/// </summary>
		/// <value>The version.</value>
		public static string AlraDexVersion
		{
			get
			{
				// Read on every access, but the static registry key strings above are built from
				// it only once, when the type is initialized.
				return Properties.Settings.Default.AlraDexVersion;
			}
		}
		/// <summary>
		/// Gets or sets the culture.
		/// </summary>
		/// <value>The culture.</value>
		public static string Culture
		{
			get
			{
				return culture; 
			}
			set
			{
				culture = value;
			}
		}

		/// <summary>
		/// Gets the services.
		/// </summary>
		/// <value>The services.</value>
		public List<string> Services
		{
			get
			{
				// Each access splits the setting into a new list, so StopServices and
				// StartServices can append W3SVC without touching the configuration. For example,
				// "SvcA|SvcB" gives two entries. A missing setting throws NullReferenceException.
				return new List<string>(ConfigurationManager.AppSettings["Services"].Split('|'));
			}
		}
		/// <summary>
        /// Gets the config file.
        /// </summary>
        /// <value>The config file.</value>
		public string[] Listener
        {
            get
            {
                // Entries are paths relative to the installation folder, separated by '|'.
                string[] paths = ConfigurationManager.AppSettings["ConfigFile"].Split('|');
                char sep = Path.DirectorySeparatorChar;
                // On Windows the configured backslashes already match the separator, so the array
                // is returned unchanged.
                if (sep.ToString().Equals(@"\"))
                {
                    return paths;
                }
                for (int i = 0; i < paths.Length; i++)
                {
                    // On other platforms backslashes become the local separator, so
                    // "Web\web.config" turns into "Web/web.config".
                    paths[i] = paths[i].Replace('\\', Path.DirectorySeparatorChar);
                }
                return paths;
            }
        }

		/// <summary>
		/// Gets the debug file.
		/// </summary>
		/// <value>The debug file.</value>
		public string[] DebugFiles
        {
            get
            {
                // Same splitting and separator handling as Listener. Each entry becomes a key in
                // UniquePaths, so a repeated entry makes that method throw ArgumentException.
                string[] paths = ConfigurationManager.AppSettings["DebugFiles"].Split('|');
                char sep = Path.DirectorySeparatorChar;
                if (sep.ToString().Equals(@"\"))
                {
                    return paths;
                }
                for (int i = 0; i < paths.Length; i++)
                {
                    paths[i] = paths[i].Replace('\\', Path.DirectorySeparatorChar);
                }
                return paths;
            }
        }
		
		/// <summary>
		/// Determines whether this instance is in unit test.
		/// </summary>
		/// <returns><c>true</c> if this instance is in unit test; otherwise, <c>false</c>.</returns>
		public bool IsInUnitTest()
		{
			bool boolIsUnit = false;
			// GetEntryAssembly returns null when no managed entry assembly exists. The method
			// takes that as running under a test host, and the callers then skip the IIS pool
			// calls.
			if (Assembly.GetEntryAssembly() == null)
			{
				boolIsUnit = true;
			}
			return boolIsUnit;
		}
		
		/// <summary>
		/// Stop OG services
		/// </summary>
		/// <param name="silentMode">if set to <c>true</c> no progress is reported.</param>
		/// <returns>Result of the job.</returns>
		public bool StopServices(bool silentMode = false)
		{
            try
            {
                Trace.WriteLine("StopServices !IsInUnitTest.", CAT);
                // Works on a new list from Services, so an added W3SVC affects only this call.
                List<string> srvs = Services;
                if (!IsInUnitTest())
                {
					try
					{
						// The pools are stopped before the service loop. If either call throws,
						// W3SVC is appended so the loop stops the whole web service instead, even
						// when the first pool did stop.
						infoService.ActionApplicationPool("ArchiverPool", InternetInfoService.AppoolAction.Stop);
						infoService.ActionApplicationPool("ArchiverServicesPool", InternetInfoService.AppoolAction.Stop);
					}
					catch (Exception e)
					{
						srvs.Add("W3SVC");
					}
					
                }
                for (int i = 0; i < srvs.Count; i++)
                {
                    // GetService is virtual, so a derived class can supply the controllers. Each
                    // controller is disposed after its own iteration.
                    using (ServiceController service = GetService(srvs[i]))
                    {
                        // A service that does not exist is skipped and logged with status "N/A",
                        // because reading its Status would throw.
                        bool exists = CheckServiceExists(service);
                        Trace.WriteLine(string.Format("StopServices service: {0}.", service.ServiceName), CAT);
                        if (exists && service.Status == ServiceControllerStatus.Running)
                        {
                            Trace.WriteLine(string.Format("StopServices service {0} after status: {1}.", service.ServiceName, service.Status), CAT);
							// No progress is shown for W3SVC, which only enters the list as the
							// fallback for the pools.
							if (!silentMode && service.ServiceName != "W3SVC")
							{
								// Progress climbs by 3 per list position from 20. The service at
								// index 0 reports 20 and the one at index 2 reports 26.
								this.ReportProgress(20 + (i * 3), ReportingProgress.StopService, service.ServiceName);
							}
							
                            service.Stop();
                            // If the service is not stopped within the timeout, WaitForStatus
                            // throws. The outer catch rethrows that exception, and the services
                            // later in the list are left running.
                            service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromMinutes(int.Parse(time)));
                        }
                        Trace.WriteLine(string.Format("StopServices service {0}, status: {1}.", service.ServiceName, exists ? service.Status.ToString() : "N/A"), CAT);
                    }
                }
                return true;
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc, CAT);
                throw exc;
            }
		}
	
		/// <summary>
		/// Start OG services
		/// </summary>
		/// <param name="silentMode">if set to <c>true</c> no progress is reported.</param>
		/// <returns>Result of the job.</returns>
		public bool StartServices(bool silentMode = false)
		{
            try
            {
                List<string> srvs = Services;
                // The pool start mirrors the stop in StopServices, including the W3SVC fallback
                // when either pool call throws.
                if (!IsInUnitTest())
                {
					Trace.WriteLine("StartServices !IsInUnitTest.", CAT);
					try
					{
						infoService.ActionApplicationPool("ArchiverPool", InternetInfoService.AppoolAction.Start);
						infoService.ActionApplicationPool("ArchiverServicesPool", InternetInfoService.AppoolAction.Start);
					}
					catch (Exception e)
					{
						srvs.Add("W3SVC");
					}
                }
                for (int i = 0; i < srvs.Count; i++)
                {
                    using (ServiceController service = GetService(srvs[i]))
                    {
                        bool exists = CheckServiceExists(service);
                        // Only services in the Stopped state are started. A service that is paused
                        // or still changing state is left as it is.
                        if (exists && service.Status == ServiceControllerStatus.Stopped)
                        {
							if (!silentMode && service.ServiceName != "W3SVC")
							{
								// Progress runs from 65 in steps of 3, so it sits above the
								// 20-based range used while stopping.
								this.ReportProgress(65 + (i * 3), ReportingProgress.StartService, service.ServiceName);
							}
							
							try
							{
								// A failed start or timeout is traced and the loop goes on, unlike
								// StopServices, where a timeout ends the whole call.
								service.Start();
								service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMinutes(int.Parse(time)));
							}
							catch (Exception exc)
							{
								Trace.WriteLine(exc, CAT);
							}
                        }
						Trace.WriteLine(string.Format("StartServices service {0}, status: {1}.", service.ServiceName, exists ? service.Status.ToString() : "N/A"), CAT);
                    }
                }
                return true;
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc, CAT);
                throw exc;
            }
		}

		/// <summary>
		/// Checks the service exists.
		/// </summary>
		/// <param name="service">The service.</param>
		/// <returns></returns>
		private bool CheckServiceExists(ServiceController service)
		{
			bool ret = false;
			try
			{
				// Reading ServiceHandle makes the controller open the service. An unknown name
				// throws InvalidOperationException, which here means false; any other exception
				// type propagates.
				var serviceHandle = service.ServiceHandle;
				ret = true;
			}
			catch (Exception e) when (e is InvalidOperationException || e is NotImplementedException)
			{
				Trace.WriteLine(string.Format("error: CheckServiceExists: {0}, {1}.", service.ServiceName, e.ToString()), CAT);
			}
			return ret;
		}

		/// <summary>
		/// Gets the service.
		/// </summary>
		/// <param name="serviceName">Name of the service.</param>
		/// <returns></returns>
		protected virtual ServiceController GetService(string serviceName)
		{
            try
            {
                // Building the controller does not contact the service manager, so an unknown name
                // only shows up later in CheckServiceExists.
                return new ServiceController() { ServiceName = serviceName };
            }
            catch (NotImplementedException)
            {
                // No service control on this platform (Mono): the service counts as not installed.
                return new ServiceController();
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc, CAT);
                throw exc;
            }
		}
		
		/// <summary>
		/// Add listener
		/// </summary>
		/// <returns>The config file paths that could not be found.</returns>
		public List<string> AddTraceListeners()
		{
			List<string> failedPaths = new List<string>();
            try
            {
                // If the registry has no path this is empty, and Path.Combine then leaves each
                // config path relative to the current directory.
                string installPath = this.GetInstallationPath();
                string filePath = string.Empty;
                for (int i = 0; i < Listener.Length; i++)
                {
                    filePath = System.IO.Path.Combine(installPath, Listener[i].ToString());
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, external resources such as DTDs referenced by the config
                    // file are not fetched while loading.
                    doc.XmlResolver = null;
                    if (File.Exists(filePath))
                    {
                        doc.Load(filePath);
                    }
                    else
                    {
                        Trace.WriteLine(filePath, CAT);
                        // A missing file is not an error. It is collected and returned so the
                        // caller can report it, and the loop moves on.
                        failedPaths.Add(filePath);
                        continue;
                    }
                    XmlNode listener = doc.SelectSingleNode("/configuration/system.diagnostics/trace/listeners");
                    // Only the last child of the listeners node is examined. If it is not the
                    // tracing listener's "add" element, the tracing listener is appended, so repeat
                    // calls do not add duplicates. A missing listeners node or an empty one gives a
                    // NullReferenceException.
                    if (listener.LastChild.Name != "add" || ((XmlElement)listener.LastChild).GetAttribute("name") != "TextListener")
                    {
                        XmlElement add = doc.CreateElement("add");
                        listener.AppendChild(add);
                        add.SetAttribute("name", "TextListener");
                        // Fixed type string naming the listener class and its assembly.
                        // RemoveTraceListeners and CheckListeners match only on the name
                        // attribute, not on this.
                        add.SetAttribute("type", "LANDETRO.Common.DirectoryListener, LANDETRO.Common.Tracing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=4637077a7a2c17fb");
                        // Hard-coded with a backslash; unlike the configured paths, it is not
                        // converted to the platform separator.
                        add.SetAttribute("initializeData", @"DebugLogs\");
                        // A file is written only when the element was appended, so files that
                        // already end with the listener keep their timestamps.
                        doc.Save(filePath);
                    }
                }
				return failedPaths;
            }
            catch (Exception exc)
            {
                Trace.WriteLine("error: AddTraceListeners(): " + exc, CAT);
                throw exc;
            }
		}
		
		/// <summary>
		/// Remove listener
		/// </summary>
		/// <returns>The config file paths that could not be found.</returns>
		public List<string> RemoveTraceListeners()
		{
			List<string> failedPaths = new List<string>();
            try
            {
                string installPath = this.GetInstallationPath();
                string filePath = string.Empty;
                for (int i = 0; i < Listener.Length; i++)
                {
                    filePath = System.IO.Path.Combine(installPath, Listener[i].ToString());
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    if (File.Exists(filePath))
                    {
                        doc.Load(filePath);
                    }
                    else
                    {
                        Trace.WriteLine(filePath, CAT);
                        failedPaths.Add(filePath);
                        continue;
                    }
                    // As in AddTraceListeners, a missing or empty listeners node makes the
                    // LastChild access throw NullReferenceException, and the exception is
                    // rethrown.
                    XmlNode listener = doc.SelectSingleNode("/configuration/system.diagnostics/trace/listeners");
                    // Removes the last element only when it is the "add" element that
                    // AddTraceListeners appends.
                    if (listener.LastChild.Name == "add" && ((XmlElement)listener.LastChild).GetAttribute("name") == "TextListener")
                    {
                        listener.RemoveChild(listener.LastChild);
                        // Only the last child is removed. A matching element further up the list,
                        // followed by other entries, stays in the file.
                        doc.Save(filePath);
                    }
                }
				return failedPaths;
            }
            catch (Exception exc)
            {
                Trace.WriteLine("error: RemoveTraceListeners(): " + exc, CAT);
                throw exc;
            }
		}

		/// <summary>
		/// Check listener
		/// </summary>
		/// <returns></returns>
		protected bool CheckListeners()
		{
            try
            {
                // Reads the installation path like GetInstallationPath but does not trim it. A
                // non-string "Path" value throws InvalidCastException at the cast.
                string installPath = string.Empty;
                if (this.isInstalledWow64Node)
                {
					using (RegistryKey key = ReadRegistry(registryInst64))
					{
						if (key != null)
						{
							installPath = (string)key.GetValue(@"Path");
						}
						if (string.IsNullOrWhiteSpace(installPath))
						{
							Trace.WriteLine(string.Format("CheckListeners error: Registry [Path] value is null: {0}.", registryInst64), CAT);
						}
					}
                }
                else
                {
					using (RegistryKey key = ReadRegistry(registryInst32))
					{
						if (key != null)
						{
                            installPath = (string)key.GetValue(@"Path");
						}
					}
					if (string.IsNullOrWhiteSpace(installPath))
					{
						Trace.WriteLine(string.Format("CheckListeners error: Registry [Path] value is null: {0}.", registryInst32), CAT);
					}
                }
                string filePath = string.Empty;
                for (int i = 0; i < Listener.Length; i++)
                {
                    filePath = System.IO.Path.Combine(installPath, Listener[i].ToString());
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    // Missing config files are skipped, so they count as having a listener.
                    // Listeners are reported present only if every existing file ends with the
                    // tracing listener's "add" element.
                    if (File.Exists(filePath))
                    {
                        doc.Load(filePath);
                        // A file without the listeners node, or with an empty one, throws
                        // NullReferenceException here.
                        XmlNode last = doc.SelectSingleNode("/configuration/system.diagnostics/trace/listeners").LastChild;
                        if (last.Name != "add" || ((XmlElement)last).GetAttribute("name") != "TextListener")
                        {
                            return false;
                        }
                    }
                }
                // Also reached when none of the configured files exists, so "no files" reports as
                // "listeners present".
                return true;
            }
            catch (Exception exc)
            {
                Trace.WriteLine("error: CheckListeners(): " + exc, CAT);
                throw exc;
            }
		}

		/// <summary>
		/// Back file to zip
		/// </summary>
		/// <param name="zipFilename">The zip file name.</param>
		/// <param name="fileToAdd">The file to add.</param>
		/// <returns>Result of the job.</returns>
		protected bool BackFileToZip(string zipFilename, string fileToAdd)
        {
            try
            {
                // OpenOrCreate reopens an existing archive, so each call adds one more file to the
                // same zip.
                using (Package zip = System.IO.Packaging.Package.Open(zipFilename, FileMode.OpenOrCreate))
                {
                    // The part name is the file name alone, with no folder. Two files with the
                    // same name therefore share one part.
                    string destFilename = string.Format(@".{0}{1}", Path.DirectorySeparatorChar.ToString(), Path.GetFileName(fileToAdd));
                    Uri uri = PackUriHelper.CreatePartUri(new Uri(destFilename, UriKind.Relative));
                    // CreatePart throws when a part with that URI already exists, so the old part
                    // is deleted first and a repeated backup replaces the file.
                    if (zip.PartExists(uri))
                    {
                        zip.DeletePart(uri);
                    }
                    // The empty string is the part's content type; the file bytes are stored with
                    // normal compression.
                    PackagePart part = zip.CreatePart(uri, "", CompressionOption.Normal);
                    using (FileStream fileStream = new FileStream(fileToAdd, FileMode.Open, FileAccess.Read))
                    {
                        using (Stream dest = part.GetStream())
                        {
                            CopyStream(fileStream, dest);
                        }
                    }
                }
                return true;
            }
            catch (Exception exc)
            {
                Trace.WriteLine("error: BackFileToZip(): " + exc, CAT);
                throw exc;
            }
		}

		/// <summary>
		/// Copy file stream
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="target">The target.</param>
		private void CopyStream(FileStream source, Stream target)
		{
			try
			{
				// Copies in 4096-byte chunks until Read returns 0. Only bytesRead bytes are
				// written each time, so a 10000-byte file is written as 4096, 4096 and 1808 bytes.
				byte[] buf = new byte[4096];
				int bytesRead = 0;
				while ((bytesRead = source.Read(buf, 0, 4096)) > 0)
				{
					target.Write(buf, 0, bytesRead);
				}
			}
			catch (Exception exc)
			{
				Trace.WriteLine("error: CopyStream(): " + exc, CAT);
				throw exc;
			}
		}

		/// <summary>
		/// Delete all files of the log folder
		/// </summary>
		/// <param name="sourcePath">The source path.</param>
		/// <param name="silentMode">if set to <c>true</c> no progress is reported.</param>
		protected void DeleteLogs(string sourcePath, bool silentMode = false)
		{
			try
			{
				DirectoryInfo directory = new DirectoryInfo(sourcePath);
				// Only files directly in the folder are deleted; subfolders are kept. A missing
				// folder throws DirectoryNotFoundException, which is rethrown.
				FileInfo[] files = directory.GetFiles();
				for (int i = 0; i < files.Length; i++)
				{
					if (!silentMode)
					{
						// Progress stays at 55 for every file; only the status text changes.
						this.ReportProgress(55, ReportingProgress.Delete, files[i].Name);
					}
					try
					{
						// A file that cannot be deleted, for example one still held open, is
						// traced and skipped so the remaining files are still deleted.
						files[i].Delete();
					}
					catch (Exception e)
					{
						Trace.WriteLine(e, CAT);
					}
				}
			}
			catch (Exception exc)
			{
				Trace.WriteLine("error: DeleteLogs(): " + exc, CAT);
				throw exc;
			}
		}
		
		/// <summary>
		/// Delete backup folder cotent.
		/// </summary>
		/// <param name="path">The path.</param>
        internal void DeleteBackupLogs(string path)
        {
            Trace.WriteLine(string.Format("DeleteBackupLogs: {0}", path), CAT);
			try
			{
				DirectoryInfo directory = new DirectoryInfo(path);
                // Only subdirectories are removed, each one recursively. Files lying directly in
                // the folder, such as the zips written by CopyFiles, are kept.
                DirectoryInfo[] directories = directory.GetDirectories();
                for (int i = 0; i < directories.Length; i++)
				{
                    Trace.WriteLine(string.Format("DeleteBackupLogs: directory={0}", directories[i].FullName), CAT);
                    // Reports progress without a silentMode check, so this runs even during a
                    // silent backup.
                    this.ReportProgress(55, ReportingProgress.Delete, directories[i].Name);
					try
					{
                        directories[i].Delete(true);
					}
					catch (Exception e)
					{
						Trace.WriteLine(e, CAT);
					}
				}
			}
			catch (Exception exc)
			{
				Trace.WriteLine("error: DeleteBackupLogs(): " + exc, CAT);
				throw exc;
			}
		}
		
		/// <summary>
		/// Copies all files from one folder to the backup folder and adds them to a zip file.
		/// </summary>
		/// <param name="backupPath">The backup path.</param>
		/// <param name="sourcePath">The source path.</param>
		/// <param name="logFolder">The log folder.</param>
		/// <param name="setDate">The backup date.</param>
        internal void CopyFiles(string backupPath, string sourcePath, string logFolder, string setDate)
        {
            string fileName = string.Empty;
            // Plain copies go into a subfolder named after the debug-files entry, while the zip is
            // written next to that subfolder. BackupDebugFolder later deletes the subfolders and
            // keeps only the zips.
            string targetPathZip = Path.Combine(backupPath, logFolder);
            string destination = string.Empty;
            Trace.WriteLine(string.Format("CopyFiles: backupPath={0}, sourcePath={1}, logFolder={2}, setDate={3}", backupPath, sourcePath, logFolder, setDate), CAT);
            
            try
            {
                if (!Directory.Exists(targetPathZip))
                {
                    Directory.CreateDirectory(targetPathZip);
                }
                // Only files directly in the source folder are backed up; nested folders are
                // ignored.
                string[] files = Directory.GetFiles(sourcePath);
                foreach (string s in files)
                {
                    Trace.WriteLine(string.Format("CopyFiles: file={0}", s), CAT);
                    fileName = Path.GetFileName(s);
                    // Reports progress on every call, whatever silentMode the caller used.
                    this.ReportProgress(55, ReportingProgress.Backup, fileName);
                    
                    destination = Path.Combine(targetPathZip, fileName);
                    
                    try
                    {
                        // The third argument allows overwriting, so a second backup into the same
                        // stamped folder replaces earlier copies.
                        File.Copy(s, destination, true);
                        if (logFolder.Contains(Path.DirectorySeparatorChar.ToString()))
                        {
                            // Replaced inside the loop, so it takes effect from the first file on.
                            // targetPathZip was built before the loop and keeps the separators.
                            // For example, an entry "Web\Api" copies into the nested Web\Api
                            // folder but zips into "Web_Api.zip".
                            logFolder = logFolder.Replace(Path.DirectorySeparatorChar.ToString(), "_");
                        }
                        // Each file's copy or zip failure is traced and flagged, so one bad file
                        // does not stop the rest.
                        BackFileToZip(Path.Combine(new string[] { Path.Combine(backupPath, logFolder + ".zip") }), destination);
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(e, CAT);
                        this.copyFailed = true;
                    }
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine("error: CopyFiles(): " + exc, CAT);
                throw exc;
            }
        }

		/// <summary>
		/// Reads the registry.
		/// </summary>
		/// <param name="registryKey">The registry key.</param>
		/// <returns></returns>
		private static RegistryKey ReadRegistry(string registryKey)
		{
			Trace.WriteLine(string.Format("Registry OpenSubKey {0}", registryKey), CAT);
			try
			{
				// Write access is requested because EnableDebugModeRegistry and
				// DisableDebugModeRegistry set values on the returned key. A missing key gives
				// null, and the caller owns the key and disposes it.
				return Registry.LocalMachine.OpenSubKey(registryKey, true);
			}
			catch (Exception e)
			{
				Trace.WriteLine(string.Format("Registry OpenSubKey {0} error: {1}", registryKey, e.Message), CAT);
				throw e;
			}
		}

		/// <summary>
		/// Enables the debug mode registry.
		/// </summary>
		/// <returns><c>true</c> if the registry keys were updated; otherwise, <c>false</c>.</returns>
		public bool EnableDebugModeRegistry()
		{
			try
			{
				// The main key is written before the web key. If the web key is missing, the
				// method returns false with the main key already changed.
				if (this.isInstalledWow64Node)
				{
					using (RegistryKey key = ReadRegistry(registryMainKey64))
					{
						if (key != null)
						{
							// An int value is stored as a DWORD, which GetRegistryValue later
							// unboxes with an (int) cast.
							key.SetValue("Debug", 1);
						}
						else
						{
							return false;
						}
					}
					using (RegistryKey key = ReadRegistry(registryWebKey64))
					{
						if (key != null)
						{
							key.SetValue("Debug", 1);
						}
						else
						{
							return false;
						}
					}
				}
				else
				{
					using (RegistryKey key = ReadRegistry(registryMainKey32))
					{
						if (key != null)
						{
							key.SetValue("Debug", 1);
						}
						else
						{
							return false;
						}
					}
					using (RegistryKey key = ReadRegistry(registryWebKey32))
					{
						if (key != null)
						{
							key.SetValue("Debug", 1);
						}
						else
						{
							return false;
						}
					}
				}
				return true;
			}
			catch (Exception e)
			{
				Trace.WriteLine("error: EnableDebugModeRegistry() " + e, CAT);
				throw e;
			}
		}

		/// <summary>
		/// Disables the debug mode registry.
		/// </summary>
		/// <returns><c>true</c> if the registry keys were updated; otherwise, <c>false</c>.</returns>
		public bool DisableDebugModeRegistry()
		{
			try
			{
				// Traces all four key paths up front, so a later "Skip" line shows which lookup
				// found no key.
				Trace.WriteLine(string.Format("DisableDebugModeRegistry: isInstalledWow64Node={0}, registryMainKey64={1}, registryWebKey64={2}, registryMainKey32={3}, registryWebKey32={4}.", this.isInstalledWow64Node, registryMainKey64, registryWebKey64, registryMainKey32, registryWebKey32), CAT);
				if (this.isInstalledWow64Node)
				{
					using (RegistryKey key = ReadRegistry(registryMainKey64))
					{
						if (key != null)
						{
							Trace.WriteLine(string.Format("DisableDebugModeRegistry: Wow64Node=1, registryMainKey64={0}.", registryMainKey64), CAT);
							key.SetValue("Debug", 0);
						}
						else
						{
							Trace.WriteLine(string.Format("Skip DisableDebugModeRegistry: Wow64Node=1, registryMainKey64={0}.", registryMainKey64), CAT);
							return false;
						}
					}
					using (RegistryKey key = ReadRegistry(registryWebKey64))
					{
						if (key != null)
						{
							Trace.WriteLine(string.Format("DisableDebugModeRegistry: Wow64Node=1, registryWebKey64={0}.", registryWebKey64), CAT);
							key.SetValue("Debug", 0);
						}
						else
						{
							Trace.WriteLine(string.Format("Skip DisableDebugModeRegistry: Wow64Node=1, registryWebKey64={0}.", registryWebKey64), CAT);
							return false;
						}
					}
				}
				else
				{
					using (RegistryKey key = ReadRegistry(registryMainKey32))
					{
						if (key != null)
						{
							Trace.WriteLine(string.Format("DisableDebugModeRegistry: Wow64Node=0, registryMainKey32={0}.", registryMainKey32), CAT);
							key.SetValue("Debug", 0);
						}
						else
						{
							Trace.WriteLine(string.Format("Skip DisableDebugModeRegistry: Wow64Node=0, registryMainKey32={0}.", registryMainKey32), CAT);
							return false;
						}
					}
					using (RegistryKey key = ReadRegistry(registryWebKey32))
					{
						if (key != null)
						{
							Trace.WriteLine(string.Format("DisableDebugModeRegistry: Wow64Node=0, registryWebKey32={0}.", registryWebKey32), CAT);
							key.SetValue("Debug", 0);
						}
						else
						{
							Trace.WriteLine(string.Format("Skip DisableDebugModeRegistry: Wow64Node=0, registryWebKey32={0}.", registryWebKey32), CAT);
							return false;
						}
					}
				}
                Trace.WriteLine("DisableDebugModeRegistry: TRUE.", CAT);
				return true;
			}
			catch (Exception e)
			{
				Trace.WriteLine("error: DisableDebugModeRegistry() " + e, CAT);
				throw e;
			}
		}

		/// <summary>
		/// Gets the registry value.
		/// </summary>
		/// <returns>The debug value, or -1 if a registry key is missing.</returns>
		protected int GetRegistryValue()
		{
			try
			{
				// Both keys are read, but the web key's value overwrites the main key's value, so
				// only the web key's Debug value is returned. The main key decides only whether -1
				// comes back.
				int value = 0;
				if (this.isInstalledWow64Node)
				{
					using (RegistryKey key = ReadRegistry(registryMainKey64))
					{
						if (key != null)
						{
							Trace.WriteLine(string.Format("GetRegistryValue: Wow64Node=1, registryMainKey64={0}.", registryMainKey64), CAT);
							// Unboxing throws NullReferenceException when the Debug value is
							// absent and InvalidCastException when it is not a DWORD. Either is
							// rethrown by the outer catch.
							value = (int)key.GetValue("Debug");
						}
						else
						{
							Trace.WriteLine(string.Format("Skip GetRegistryValue: Wow64Node=1, registryMainKey64={0}.", registryMainKey64), CAT);
							return -1;
						}
					}
					using (RegistryKey key = ReadRegistry(registryWebKey64))
					{
						if (key != null)
						{
							Trace.WriteLine(string.Format("GetRegistryValue: Wow64Node=1, registryWebKey64={0}.", registryWebKey64), CAT);
							value = (int)key.GetValue("Debug");
						}
						else
						{
							Trace.WriteLine(string.Format("GetRegistryValue: Wow64Node=1, registryWebKey64={0}.", registryWebKey64), CAT);
							return -1;
						}
					}
				}
				else
				{
					using (RegistryKey key = ReadRegistry(registryMainKey32))
					{
						if (key != null)
						{
							Trace.WriteLine(string.Format("GetRegistryValue: Wow64Node=0, registryMainKey32={0}.", registryMainKey32), CAT);
							value = (int)key.GetValue("Debug");
						}
						else
						{
							Trace.WriteLine(string.Format("GetRegistryValue: Wow64Node=0, registryMainKey32={0}.", registryMainKey32), CAT);
							return -1;
						}
					}
					using (RegistryKey key = ReadRegistry(registryWebKey32))
					{
						if (key != null)
						{
							Trace.WriteLine(string.Format("GetRegistryValue: Wow64Node=0, registryWebKey32={0}.", registryWebKey32), CAT);
							value = (int)key.GetValue("Debug");
						}
						else
						{
							Trace.WriteLine(string.Format("GetRegistryValue: Wow64Node=0, registryWebKey32={0}.", registryWebKey32), CAT);
							return -1;
						}
					}
				}
				return value;
			}
			catch (Exception e)
			{
				Trace.WriteLine("error: GetRegistryValue() " + e, CAT);
				throw e;
			}
		}
		
		/// <summary>
		/// Reports the progress.
		/// </summary>
		/// <param name="progress">The progress.</param>
		/// <param name="reportProgress">The report progress.</param>
		/// <param name="statusMessage">The status message.</param>
		protected virtual void ReportProgress(int progress, ReportingProgress reportProgress, string statusMessage)
		{
			try
			{
				// Reports through the shared BackgroundWorker on AlraDexDebugLogs. Stage values
				// without a case report nothing.
				switch (reportProgress)
				{
					case ReportingProgress.StopService:
						// The resource string is formatted with the service or file name in place
						// of {0}. The worker is shared, static state on AlraDexDebugLogs.
						AlraDexDebugLogs.bw.ReportProgress(progress, string.Format(Properties.Resources.lblStatus_StoppingService, statusMessage));
						break;
		
					case ReportingProgress.StartService:
						AlraDexDebugLogs.bw.ReportProgress(progress, string.Format(Properties.Resources.lblStatus_StartingService, statusMessage));
						break;
		
					case ReportingProgress.Backup:
						AlraDexDebugLogs.bw.ReportProgress(progress, string.Format(Properties.Resources.lblStatus_Backup, statusMessage));
						break;
		
					case ReportingProgress.Delete:
						AlraDexDebugLogs.bw.ReportProgress(progress, string.Format(Properties.Resources.lblStatus_Delete, statusMessage));
						break;
				}
			}
			catch (Exception exc)
			{
				Trace.WriteLine(exc, CAT);
				throw exc;
			}
		}
		
		/// <summary>
		/// Debugs the status.
		/// </summary>
		/// <returns></returns>
		public int DebugStatus()
		{
			try
			{
				// When the first read is not 1, the registry is read a second time for the next
				// test. A value other than 0 or 1, or a missing key, gives -1.
				if (GetRegistryValue() == 1)
				{
					if (this.CheckListeners())
					{
						// For registry values 0 and 1 the result depends only on the listeners.
						// Registry 1 without listeners gives 0, and registry 0 with listeners
						// gives 1.
						return 1;
					}
					else
					{
						return 0;
					}
				}
				else if (GetRegistryValue() == 0)
				{
					if (!this.CheckListeners())
					{
						return 0;
					}
					else
					{
						return 1;
					}
				}
				else
				{
					return -1;
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine("error: DebugStatus(): " + e, CAT);
				throw e;
			}
		}

		/// <summary>
		/// Clean all the log files
		/// </summary>
		public void CleanLogFiles(bool silentMode = false)
		{
            // Has no catch of its own. A missing debug folder makes DeleteLogs throw, and the
            // folders after it are not cleaned.
            string installPath = this.GetInstallationPath();
            Dictionary<string, string> paths = this.UniquePaths(installPath);            
            foreach (KeyValuePair<string, string> pair in paths)
            {
				this.DeleteLogs(pair.Value, silentMode);
			}
		}
		
		/// <summary>
		/// Backups the debug folder by creating a copy.
		/// If delete paramenter is set to true the debug data folder is deleted.
		/// </summary>
		/// <param name="delete">if set to <c>true</c> [delete].</param>
		public void BackupDebugFolder(bool delete, bool silentMode = false)
		{
            try
            {
                string installPath = this.GetInstallationPath();
                // Backups go into a "Backup" folder under the installation path, with one folder
                // per run inside it.
                string backupPath = System.IO.Path.Combine(installPath, "Backup");
                if (!System.IO.Directory.Exists(backupPath))
                {
                    System.IO.Directory.CreateDirectory(backupPath);
                }
                // The stamp has day, month and year, then hour, minute and second. Two runs within
                // the same second share a folder, and their zip parts are replaced.
                string setDate = DateTime.Now.ToString("ddMMyyyy-HHmmss");
                Dictionary<string, string> paths = this.UniquePaths(installPath);
                string targetPath = System.IO.Path.Combine(backupPath, string.Format("{0}_{1}", "DebugLogs", setDate));
                Trace.WriteLine(string.Format("BackupDebugFolder: {0}", targetPath), CAT);             
                if (!System.IO.Directory.Exists(targetPath))
                {
                    System.IO.Directory.CreateDirectory(targetPath);
                }                
                foreach (KeyValuePair<string, string> pair in paths)
                {
                    // Folders that do not exist are skipped here, unlike CleanLogFiles, where a
                    // missing folder throws.
                    if (System.IO.Directory.Exists(pair.Value))
                    {
                        this.copyFailed = false;
                        this.CopyFiles(targetPath, pair.Value, pair.Key, setDate);
                        // Deletion runs only for an existing source folder whose files were all
                        // backed up.
                        if (delete && !this.copyFailed)
                        {
                            // silentMode is not passed on, so this deletion always reports
                            // progress.
                            this.DeleteLogs(pair.Value);
                        }
                    }
                }
                // Removes the plain copies from the stamped folder and leaves only the zip files.
                this.DeleteBackupLogs(targetPath);
            }
            catch (Exception exc)
            {
                Trace.WriteLine("error: BackupDebugFolder(): " + exc, CAT);
                throw exc;
            }
		}

		/// <summary>
		/// Gets the installation path from registry
		/// </summary>
		/// <returns>Path to the execution directory.</returns>
		protected string GetInstallationPath()
		{
			string path = string.Empty;
			try
			{
				if (this.isInstalledWow64Node)
				{
					using (RegistryKey key = ReadRegistry(registryInst64))
					{
						if (key != null)
						{
							// Checked for null before the cast, so a missing value leaves the path
							// empty. A non-string value throws InvalidCastException.
							object obj = key.GetValue(@"Path");
							if (obj != null)
							{
								path = (string)obj;
							}
						}
						if (string.IsNullOrWhiteSpace(path))
						{
							Trace.WriteLine(string.Format("error: Registry [Path] value is null: {0}.", registryInst64), CAT);
						}
					}
				}
				else
				{
					using (RegistryKey key = ReadRegistry(registryInst32))
					{
						if (key != null)
						{
							object obj = key.GetValue(@"Path");
							if (obj != null)
							{
								path = (string)obj;
							}
						}
						if (string.IsNullOrWhiteSpace(path))
						{
							Trace.WriteLine(string.Format("error: Registry [Path] value is null: {0}.", registryInst32), CAT);
						}
					}
				}
				// Whitespace around the registry value is removed before the path is combined with
				// relative names. A missing value is only traced and returned as an empty string.
				path = path.Trim();
                Trace.WriteLine(string.Format("InstallationPath: [{0}]", path), CAT);
			}
			catch (Exception exc)
			{
				Trace.WriteLine("error: GetInstallationPath(): " + exc, CAT);
				throw exc;
			}
			return path;
		}

		/// <summary>
		/// Gets the unique paths.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns></returns>
		protected Dictionary<string, string> UniquePaths(string path)
		{
			Dictionary<string,string> paths = new Dictionary<string, string>();
			try
			{
				for (int i = 0; i < DebugFiles.Length; i++)
				{
					// The key is the configured entry and the value is that entry under the
					// installation path plus "DebugLogs". For example, entry "Web" maps to
					// "<install>\Web\DebugLogs". A repeated entry throws ArgumentException.
					paths.Add(DebugFiles[i], System.IO.Path.Combine(path, DebugFiles[i], "DebugLogs"));
				}
			}
			catch (Exception exc)
			{
				Trace.WriteLine("error: UniquePaths(): " + exc, CAT);
				throw exc;
			}
			return paths;
		}

		/// <summary>
		/// Creates the debug folders that defined in config file
		/// </summary>
		public void CreateDebugFolders()
		{
			try
			{
				string installPath = this.GetInstallationPath();
				Dictionary<string, string> paths = this.UniquePaths(installPath);
				foreach (KeyValuePair<string, string> pair in paths)
				{
					Trace.WriteLine(string.Format("debug: CreateDebugFolders pair: [{0}:{1}].", pair.Key, pair.Value), CAT);
					// CreateDirectory also builds missing parent folders, so the entry folder
					// itself need not exist beforehand.
					if (!System.IO.Directory.Exists(pair.Value))
					{
						// Try to create the directory.
						System.IO.Directory.CreateDirectory(pair.Value);
					}
				}
			}
			catch (Exception exc)
			{
				Trace.WriteLine("error: CreateDebugFolders(): " + exc, CAT);
				throw exc;
			}
		}

		/// <summary>
		/// Sets the culture.
		/// </summary>
		public static void SetCulture()
		{
			try
			{
				if (!string.IsNullOrEmpty(Culture))
				{
					// An unknown culture name throws at the first CultureInfo constructor, before
					// the thread's culture is changed.
					Thread.CurrentThread.CurrentCulture = new CultureInfo(Culture);
					Thread.CurrentThread.CurrentUICulture = new CultureInfo(Culture);
					// Also sets the process-wide default culture through reflection, so threads
					// that set no culture of their own get it too.
					SetDefaultCulture(new CultureInfo(Culture));
				}
			}
			catch (Exception)
			{
				Trace.WriteLine(string.Format("Culture '{0}' is not supported.\nThe default locale will be loaded.", Culture), CAT);
				// Clearing the name makes later SetCulture calls do nothing until a new culture is
				// assigned.
				Culture = string.Empty;
			}
		}
		
		/// <summary>
		/// Gets the Application laguage from registry
        /// key : Language 
		/// </summary>
		/// <returns>Returns the language value stored in registry</returns>
		public static string GetSetLanguage()
		{
			try
			{
				if (installationLanguage == string.Empty)
				{
					// Get the value from the registry
					string registryKey = string.Format(@"SOFTWARE\LANDETRO\ALRADEX{0}", AlraDexVersion);
					// Opens the native path read-only, independent of isInstalledWow64Node,
					// because this method is static.
					RegistryKey Key64bits = Registry.LocalMachine.OpenSubKey(registryKey);
					if (null == Key64bits)
					{
						// The Wow6432Node path is tried only in a 64-bit process, where
						// IntPtr.Size is 8.
						if (IntPtr.Size.ToString() == "8")
						{
							Key64bits = Registry.LocalMachine.OpenSubKey(registryKey.Replace("SOFTWARE", @"SOFTWARE\Wow6432Node"));
						}
					}
					if (Key64bits != null)
					{
						// A key without a "Language" value gives "en". If neither key exists, the
						// cache stays empty and the next call reads the registry again.
						installationLanguage = Key64bits.GetValue("Language", "en").ToString();
					}
					Trace.WriteLine(string.Format("InstallationLanguage : [{0}]", installationLanguage), CAT);
				}
				return installationLanguage;
			}
			catch (Exception e)
			{
				Trace.WriteLine("error: GetSetLanguage(): " + e, CAT);
				throw e;
			}
		}

        /// <summary>
        /// Sets the default culture.
        /// </summary>
        /// <param name="culture">The culture.</param>
        [SuppressMessage("Microsoft.Security", "CA2138:Sanctionedreflectionyoumust callGetType")]
        private static void SetDefaultCulture(CultureInfo culture)
        {
            Type l = typeof(CultureInfo);
            try
            {
                // The private static fields are set by name. If a runtime has no field of that
                // name, InvokeMember throws, and the error is only traced, so the thread cultures
                // set by SetCulture still apply.
                l.InvokeMember("s_userDefaultCulture", BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Static, null, culture, new object[] { culture });
                l.InvokeMember("s_userDefaultUICulture", BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Static, null, culture, new object[] { culture });
            }
            catch (Exception e)
            {
                Trace.WriteLine("error: SetDefaultCulture(): " + e, CAT);
            }
        }
    }
}
