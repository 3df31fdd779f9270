/*
 * Supplies fixed licensing constants, the DataFolder and TraceCategory values assigned at startup,
 * and settings read from the application configuration file on each access. Each numeric setting
 * falls back to a built-in value when its entry is missing or is not an integer. The service
 * configuration is built only when its three required entries are present.
 */
using System;
using LANDETRO.Common.Utilities;
using Lic = LANDETRO.SEP.Core.Licensing.Base;

namespace LANDETRO.SEP.Core.Licensing
{
    internal static class Config
    {
        #region DoNotualize
        /// <summary>
        /// Every data contract in the accounts file uses this namespace. Changing it makes existing
        /// files fail to load, and Load then deletes them.
        /// </summary>
        internal const string XMLNamespace = "http://licensing.example/LANDETRO.SEP.Core.Licensing";
        #endregion

        /// <summary>
        /// ForceLicenseToExpire compares the length of a tracked connection failure against this
        /// span.
        /// </summary>
        static internal TimeSpan FailConnectUnicornAllowed // read access only	
        {
            get
            {
                return new TimeSpan(15, 0, 0, 0); // = 15 days
            }
        }

        static internal string LicenseVersion
        {
            get
            {
                return "1.0";
            }
        }
        /// <summary>
        /// Must be set before AccountsSettings.Load or Save run, since both combine it with the
        /// file name.
        /// </summary>
        static internal string DataFolder { get; set; } // set by Init.cs

        static internal string TraceCategory { get; set; } // set by Init.cs

        static internal int ResendUsageDays
        {
            get
            {
                return 27; // monthly
            }
        }

        /// <summary>
        /// Returns null unless UnicornUrl, UnicornAuthEndpoint and UnicornCertificateSubject are
        /// all non-blank. A new object is built on every access.
        /// </summary>
        static internal Unicorn.AccountsApi.Client.Helpers.IConfiguration UnicornConfiguration
        {
            get
            {
                string unicornUrl = System.Configuration.ConfigurationManager.AppSettings["UnicornUrl"];
                string unicornAuthEndpoint = System.Configuration.ConfigurationManager.AppSettings["UnicornAuthEndpoint"];
                string unicornCertificateSubject = System.Configuration.ConfigurationManager.AppSettings["UnicornCertificateSubject"];
                string unicornRequestTimeout = System.Configuration.ConfigurationManager.AppSettings["UnicornRequestTimeout"];
                if (!String.IsNullOrWhiteSpace(unicornUrl) &&
                    !String.IsNullOrWhiteSpace(unicornAuthEndpoint) &&
                    !String.IsNullOrWhiteSpace(unicornCertificateSubject))
                {
                    int unicornRequestTimeoutInt;
                    // A missing or non-numeric timeout such as "abc" becomes 60000. Any integer
                    // that parses, including zero or a negative value, is used as it is.
                    if (!Int32.TryParse(unicornRequestTimeout, out unicornRequestTimeoutInt))
                        unicornRequestTimeoutInt = 60000; // default to 60 seconds
                    return (new UnicornConfig(unicornUrl,
                                                    unicornAuthEndpoint,
                                                    unicornCertificateSubject,
                                                    unicornRequestTimeoutInt));
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns -1 when the entry is missing or not an integer, so callers can tell that no
        /// override exists. The next two settings fall back to real intervals instead.
        /// </summary>
        static internal int SendLicenseUsageAfterXSeconds
        {
            get
            {
                int sendTime;
                string sendTimeAfterInSeconds = System.Configuration.ConfigurationManager.AppSettings["SendLicenseUsageAfterXSeconds"];
                if (!String.IsNullOrWhiteSpace(sendTimeAfterInSeconds) && Int32.TryParse(sendTimeAfterInSeconds, out sendTime))
                {
                    return sendTime;
                }
                return -1; //do not use webconfig override

            }
        }
        /// <summary>
        /// Any integer that parses is used as it is; otherwise this returns one day in seconds.
        /// </summary>
        static internal int StartRefreshTokenAfterXSeconds
        {
            get
            {
                int sendTime;
                string sendTimeAfterInSeconds = System.Configuration.ConfigurationManager.AppSettings["StartRefreshTokenAfterXSeconds"];
                if (!String.IsNullOrWhiteSpace(sendTimeAfterInSeconds) && Int32.TryParse(sendTimeAfterInSeconds, out sendTime))
                {
                    return sendTime;
                }
                return 86400; //Default to one day
            }
        }
        /// <summary>
        /// Any integer that parses is used as it is, with no lower bound; otherwise this returns
        /// one hour in seconds.
        /// </summary>
        static internal int ReportUsageProcessIntervalSeconds
        {
            get
            {
                int sendTime;
                string sendTimeAfterInSeconds = System.Configuration.ConfigurationManager.AppSettings["ReportUsageProcessIntervalSeconds"];
                if (!String.IsNullOrWhiteSpace(sendTimeAfterInSeconds) && Int32.TryParse(sendTimeAfterInSeconds, out sendTime))
                {
                    return sendTime;
                }
                return 3600; //Default to 60 minutes

            }
        }


    }

}
