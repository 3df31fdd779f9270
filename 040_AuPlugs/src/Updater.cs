using LANDETRO.Common.AutoUpdate.Base;
using System.Collections;
using System.IO;

namespace AuPlugs
{
    /// <summary>
    /// This plugin will print the filenames in the AU DOWNLOADFINALUPDATEDIRECTORY.
    /// </summary>
    public class Updater : IAUPlugin
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Updater()
        {
        }

        #region IAUPlugin implementation
        /// <summary>
        /// IAUPlugin.DoWork()
        /// 
        /// Lists the contents of the AU download directory to the console.
        /// 
        /// </summary>
        /// <param name="parm">The hashtable of AU properties.</param>
        /// <param name="aucore">The core context</param>
        public void DoWork(Hashtable parm, IAUCoreContext aucore)
        {
            System.Console.WriteLine("Entering Updater DoWork()");

            // record update engine start time
            aucore.UpdateState((string)parm["ENGINEID"], UPDATESTATE.UPDATE_STARTED, null);

            // When the key is absent, UPDATEFINALSTATE and its error are left unset, so Notify
            // reports them as not found. UPDATE_ENDED is still recorded after either branch.
            if (parm.Contains("DOWNLOADFINALUPDATEDIRECTORY"))
            {
                System.Console.WriteLine($"Update directory: {(string)parm["DOWNLOADFINALUPDATEDIRECTORY"]}");
                // GetFiles returns only files at the top level, not in subdirectories. It throws
                // if the directory does not exist, and then UPDATE_ENDED is never recorded.
                string[] files = Directory.GetFiles((string)parm["DOWNLOADFINALUPDATEDIRECTORY"]);
                System.Console.WriteLine("Updated files:");
                for (int i = 0; i < files.Length; i++)
                {
                    System.Console.WriteLine($"{files[i]}");
                }
                // The update is marked successful even when the directory is empty and no files
                // are listed.
                parm["UPDATEFINALSTATE"] = UPDATEFINALSTATE.SUCCESS_UPDATED;
                parm["UPDATEFINALSTATEERROR"] = "";
            }
            else
            {
                System.Console.WriteLine("Error: property DOWNLOADFINALUPDATEDIRECTORY not found");
            }

            // record update engine end time
            aucore.UpdateState((string)parm["ENGINEID"], UPDATESTATE.UPDATE_ENDED, null);
        }

        /// <summary>
        /// IAUPlugin.Init()
        /// </summary>
        /// <returns>True on success</returns>
        public bool Init()
        {
            System.Console.WriteLine("Updater::Init()");
            return true;
        }

        /// <summary>
        /// IAUPlugin.Uninit()
        /// </summary>
        public void Uninit()
        {
            System.Console.WriteLine("Updater::Uninit()");
        }
        #endregion
    }
}
