using LANDETRO.Common.AutoUpdate.Base;
using System.Collections;

namespace AuPlugs
{
    /// <summary>
    /// This plugin will return an valid license.
    /// </summary>
    public class License : IAUPlugin
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public License()
        {
        }

#region IAUPlugin implementation
        /// <summary>
        /// IAUPlugin.DoWork()
        /// Will always "authenticate" a license
        /// regardless of any other parameter.
        /// </summary>
        /// <param name="parm">The hashtable of AU properties.</param>
        /// <param name="aucore">The core context</param>
        public void DoWork(Hashtable parm, IAUCoreContext aucore)
        {
            System.Console.WriteLine("Entering License::DoWork()");

            // The license is set valid without reading any other entry in parm, so every check
            // passes.
            parm["LICENSEFINALSTATE"] = LICENSEFINALSTATE.LICENSE_VALID;
            // The key LICENSEFINALSTATERROR is the one Notify reads. An empty string means no
            // error.
            parm["LICENSEFINALSTATERROR"] = "";
        }

        /// <summary>
        /// IAUPlugin.Init()
        /// </summary>
        /// <returns>True on success</returns>
        public bool Init()
        {
            System.Console.WriteLine("License::Init()");
            return true;
        }

        /// <summary>
        /// IAUPlugin.Uninit()
        /// </summary>
        public void Uninit()
        {
            System.Console.WriteLine("License::Uninit()");
        }
        #endregion
    }
}
