namespace AutoUpdateEngine
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Reflection;
    using LANDETRO.Common.AutoUpdate.Base;

    /// <summary>
    /// The auto-update engine's part around its plug-ins: loads the plug-ins of AuPlugs.dll, gives
    /// them the download folder of a run and calls Init, DoWork and Uninit on each.
    /// Usage: AutoUpdateEngine.exe downloadFolder
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The order of a run: licence check, update from the downloaded files, notification.
        /// </summary>
        private static readonly string[] PluginTypes = { "AuPlugs.License", "AuPlugs.Updater", "AuPlugs.Notify" };

        public static int Main(string[] args)
        {
            if (args.Length != 1 || !Directory.Exists(args[0]))
            {
                Console.Error.WriteLine("Usage: AutoUpdateEngine.exe downloadFolder (an existing folder)");
                return 2;
            }

            string downloadFolder = Path.GetFullPath(args[0]);
            Assembly plugins = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AuPlugs.dll"));

            Hashtable parm = new Hashtable();
            parm["ENGINEID"] = Guid.NewGuid().ToString();
            parm["DOWNLOADFINALUPDATEDIRECTORY"] = downloadFolder;
            parm["DOWNLOADFINALSTATE"] = Directory.GetFiles(downloadFolder).Length > 0 ? "DOWNLOADED" : "NOTHING_DOWNLOADED";
            parm["DOWNLOADFINALSTATEERROR"] = "";

            CoreContext context = new CoreContext();
            foreach (string typeName in PluginTypes)
            {
                IAUPlugin plugin = (IAUPlugin)Activator.CreateInstance(plugins.GetType(typeName, true));
                if (!plugin.Init())
                {
                    Console.Error.WriteLine("Plug-in {0} failed to initialize", typeName);
                    return 1;
                }

                plugin.DoWork(parm, context);
                plugin.Uninit();
            }

            return 0;
        }

        /// <summary>
        /// Records the state changes the plug-ins report, with their time.
        /// </summary>
        private class CoreContext : IAUCoreContext
        {
            public void UpdateState(string engineId, UPDATESTATE state, object data)
            {
                Console.WriteLine("Engine {0}: {1} at {2:u}", engineId, state, DateTime.UtcNow);
            }
        }
    }
}
