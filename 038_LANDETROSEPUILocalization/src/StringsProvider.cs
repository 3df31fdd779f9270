using System;
using System.ComponentModel;

using System.Resources;
using System.Diagnostics;

namespace LANDETRO.SEP.UI.Localization
{
    /// <summary>
    /// Used to obtain localized strings from Resource files. 
    /// </summary>
    public class StringsProvider 
    {
        private const string strDefSource = "[APPNAME].";
        private String strResourceFile = "strings";
        private const string strCat = "Web Localization"; 

		protected ResourceManager LocRM;
        private System.Reflection.Assembly m_assembly = null;

        private string m_source = null;
        /// <summary>
        /// The Source is the base on which all other Resource strings from the assembly
        /// or Resource file are built. So, if the base is "Common.Strings", 
        /// the resource string "toolTip.Delete" would be obtained from "Common.Strings.toolTip.Delete".
        /// If no Source is set, it is built from the name of the resource assembly's file.
        /// When a resource is compiled into the assembly, the name of the assembly is prepended to the resource.
        /// </summary>
        [Description("Localization strings base"),
        DefaultValue(strDefSource)]
        public string Source
        {
            get
            {
                // Null means unset; the default is rebuilt on each read rather than stored.
                if (m_source == null)//default
                    return strDefSource + this.strResourceFile;
                else
                    return m_source;
            }
            set
            {
                // An empty value resets Source to the default form, which GetString later rewrites
                // from the assembly file name.
                if (value == string.Empty)
                    m_source = strDefSource + this.strResourceFile;
                else
                    m_source = value;
            }
        }

        /// <summary>
        /// Called before initialization of object properties.  Loads the resource assembly,
        /// or uses the calling assembly if it cannot be loaded.
        /// </summary>
        public void BeginInit()
        {
            string strAssembly = "LANDETRO.SEP.UI.Resources";

            if (!string.IsNullOrEmpty(strAssembly))//load specified assembly
            {
                try
                {
                    m_assembly = System.Reflection.Assembly.Load(strAssembly);
                    return;
                }
                catch (Exception e)
                {
                    Trace.WriteLine("Warning: Failed to load resource assembly: " + e.Message, strCat);
                    //(use default if assembly not found)
                }
            }

            // Reached only when loading the named assembly throws; the calling assembly then
            // supplies the resources instead.
            m_assembly = System.Reflection.Assembly.GetCallingAssembly();
        }

        /// <summary>
        /// Called after properties are set.  Does nothing.
        /// </summary>
        public void EndInit()
        {
        }

        /// <summary>
        /// Gets the string associated with the given string ID from a Resx file.
        /// </summary>
        /// <param name="strStringID"></param>
        /// <returns>The localized string.</returns>
        public string GetString(string strStringID)
        {
            // The ResourceManager is built lazily on first lookup, after BeginInit has set
            // m_assembly; calling GetString before BeginInit leaves m_assembly null and throws
            // here, outside the try block.
            if (this.LocRM == null)
            {
                if (Source == strDefSource + this.strResourceFile)//default
                {
                    // A default Source is replaced by the resource assembly's file name plus
                    // ".strings", because compiled resources carry the assembly name as prefix.
                    // Once set, Source no longer equals the default, so this runs only once per
                    // instance.
                    Source = System.IO.Path.GetFileNameWithoutExtension(m_assembly.Location) + "." + this.strResourceFile;
                }

                this.LocRM = new ResourceManager(Source, m_assembly);
                this.LocRM.IgnoreCase = true;
            }

            try
            {
				string str = LocRM.GetString(strStringID);
                
                // A missing key returns null rather than throwing, so callers must handle null as
                // well as an empty string.
                if (str == null)
                {
                    Trace.WriteLine("Warning: String not found: " + strStringID + ", Source=" + Source, strCat);
                }

				return str;
			}

			catch(Exception e)
			{
				Trace.WriteLine("Error: Failed to load resource manager: " + e.Message, strCat);
				// A failed load returns an empty string, unlike the null returned for a missing
				// key.
				return "";
			}
        }
    }
}
