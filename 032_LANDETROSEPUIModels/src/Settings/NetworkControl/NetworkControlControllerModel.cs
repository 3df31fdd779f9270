/*
 * Describes one network controller: GUID, IP, host name, last-seen time, and either its own
 * credentials or a flag to use the default ones.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.NetworkControl
{
    [ExcludeFromCodeCoverage]
    public class NetworkControlControllerModel
    {
        public string Guid { get; set; }
        public string IP { get; set; }
        public string HostName { get; set; }
        public DateTime LastSeen { get; set; }
        /// <summary>
        /// Formatted with the current culture's default date and time pattern.
        /// </summary>
        public string LastSeenString { get { return LastSeen.ToString(); } }

        public bool UseDefaultCredentials { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
