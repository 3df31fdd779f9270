/*
 * Prints to the console the six license, download and update outcome entries of the shared
 * property hashtable, one line each, or a "not found" line when an entry is absent. Notify keeps
 * no state and only reads the hashtable, so it reports whatever earlier plugins, such as License
 * or Updater, stored there before DoWork runs. Init always returns true and Uninit only logs.
 */
using LANDETRO.Common.AutoUpdate.Base;
using System.Collections;

namespace AuPlugs
{
    /// <summary>
    /// This plugin will print notifications to the console.
    /// </summary>
    public class Notify : IAUPlugin
    {
        public Notify()
        {
        }

#region IAUPlugin implementation
        /// <summary>
        /// IAUPlugin.DoWork()
        /// 
        /// Prints notifications about the AU process to the console.
        /// </summary>
        /// <param name="parm">The hashtable of AU properties.</param>
        /// <param name="aucore">The core context</param>
        public void DoWork(Hashtable parm, IAUCoreContext aucore)
        {
            System.Console.WriteLine("Entering Notify::DoWork()");
            // Contains tests for the key only. The value is printed through ToString, so an enum
            // value such as LICENSE_VALID prints as its member name.
            if (parm.Contains("LICENSEFINALSTATE"))
            {
                System.Console.WriteLine("STATEPROPERTY.LICENSEFINALSTATE: " + parm["LICENSEFINALSTATE"].ToString());
            }
            else
            {
                System.Console.WriteLine("Property STATEPROPERTY.LICENSEFINALSTATE not found");

            }
            // The error entry is printed even when it is empty. License stores "", so the line
            // ends right after the colon.
            if (parm.Contains("LICENSEFINALSTATERROR"))
            {
                System.Console.WriteLine("STATEPROPERTY.LICENSEFINALSTATERROR: " + parm["LICENSEFINALSTATERROR"].ToString());
            }
            else
            {
                System.Console.WriteLine("Property STATEPROPERTY.LICENSEFINALSTATERROR not found");
            }
            if (parm.Contains("DOWNLOADFINALSTATE"))
            {
                System.Console.WriteLine("STATEPROPERTY.DOWNLOADFINALSTATE: " + parm["DOWNLOADFINALSTATE"].ToString());
            }
            else
            {
                System.Console.WriteLine("Property STATEPROPERTY.DOWNLOADFINALSTATE not found");
            }
            if (parm.Contains("DOWNLOADFINALSTATEERROR"))
            {
                System.Console.WriteLine("STATEPROPERTY.DOWNLOADFINALSTATEERROR: " + parm["DOWNLOADFINALSTATEERROR"].ToString());
            }
            else
            {
                System.Console.WriteLine("Property STATEPROPERTY.DOWNLOADFINALSTATEERROR not found");
            }
            // Updater stores this entry only when DOWNLOADFINALUPDATEDIRECTORY exists. Otherwise
            // this check fails and the not-found line is printed, unless another step set the
            // entry.
            if (parm.Contains("UPDATEFINALSTATE"))
            {
                System.Console.WriteLine("STATEPROPERTY.UPDATEFINALSTATE: " + parm["UPDATEFINALSTATE"].ToString());
            }
            else
            {
                System.Console.WriteLine("Property STATEPROPERTY.UPDATEFINALSTATE not found");
            }
            if (parm.Contains("UPDATEFINALSTATEERROR"))
            {
                System.Console.WriteLine("STATEPROPERTY.UPDATEFINALSTATEERROR: " + parm["UPDATEFINALSTATEERROR"].ToString());
            }
            else
            {
                System.Console.WriteLine("Property STATEPROPERTY.UPDATEFINALSTATEERROR not found");
            }
        }

        /// <summary>
        /// IAUPlugin.Init()
        /// </summary>
        /// <returns>True on success</returns>
        public bool Init()
        {
            System.Console.WriteLine("Notify::Init()");
            // Nothing needs setting up, so initialisation always reports success.
            return true;
        }

        /// <summary>
        /// IAUPlugin.Uninit()
        /// </summary>
        public void Uninit()
        {
            System.Console.WriteLine("Notify::Uninit()");
        }
        #endregion
    }
}
