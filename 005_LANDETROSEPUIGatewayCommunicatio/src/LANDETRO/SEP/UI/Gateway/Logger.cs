/*
 * Writes gateway log lines to System.Diagnostics.Trace with an "INFO: " or "ERROR: " prefix under
 * the category "Gateway_Logger". Instance methods build that category from CAT and static methods
 * from SCAT. Message templates are expanded with string.Format against the params arguments,
 * except in the single-string LogSError, which writes its text as given.
 */
using System;
using System.Diagnostics;
using LANDETRO.SEP.Core.PEU.Base;

namespace LANDETRO.SEP.UI.Gateway
{
    public class Logger
    {
        #region Private members

        /// <summary>
        /// Joined with the "Gateway_" prefix, this gives every instance log line the trace category
        /// "Gateway_Logger".
        /// </summary>
        private string CAT = "Logger";

        private static string SCAT = "Logger";

        #endregion

        #region Public methods

        public void LogInfo(string infoMsg, params object[] args)
        {
            Trace.WriteLine("INFO: " + string.Format(infoMsg, args), "Gateway_" + CAT);
        }

        /// <summary>
        /// When extraInfo is null, empty or whitespace, args are ignored and only the exception is
        /// written. Otherwise extraInfo is a format template, so LogError(ex, "Call {0}", 3) writes
        /// "ERROR: Exception: &lt;ex&gt;, Details: Call 3".
        /// </summary>
        public void LogError(Exception ex, string extraInfo = "", params object[] args)
        {
            if (string.IsNullOrWhiteSpace(extraInfo))
            {
                Trace.WriteLine("ERROR: Exception: " + ex, "Gateway_" + CAT);
            }
            else
            {
                Trace.WriteLine(string.Format("ERROR: Exception: {0}, Details: {1}", ex, string.Format(extraInfo, args)), "Gateway_" + CAT);
            }
        }

        public void LogError(string extraInfo, params object[] args)
        {
            Trace.WriteLine("ERROR: " + string.Format(extraInfo, args), "Gateway_" + CAT);
        }
        
        #endregion

        public static void LogSInfo(string infoMsg, params object[] args)
        {
            Trace.WriteLine("INFO: " + string.Format(infoMsg, args), "Gateway_" + SCAT);
        }

        public static void LogSError(Exception ex, string extraInfo = "", params object[] args)
        {
            if (string.IsNullOrWhiteSpace(extraInfo))
            {
                Trace.WriteLine("ERROR: Exception: " + ex, "Gateway_" + SCAT);
            }
            else
            {
                Trace.WriteLine(string.Format("ERROR: Exception: {0}, Details: {1}", ex, string.Format(extraInfo, args)), "Gateway_" + SCAT);
            }
        }
        
        /// <summary>
        /// Unlike the other methods, this text is not passed through string.Format, so braces in it
        /// are written literally.
        /// </summary>
        public static void LogSError(string extraInfo)
        {
            Trace.WriteLine("ERROR: " + extraInfo, "Gateway_" + SCAT);
        }

    }
}
