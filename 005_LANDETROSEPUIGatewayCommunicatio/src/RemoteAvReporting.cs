/*
 * Each public method opens a new SEPClient for IAntivirusStore as Authentication.CurrentUser,
 * passes its arguments unchanged to the matching service operation, and disposes the client when
 * the call returns. Every call goes through SingletonManagement.RemoteActionCall or RemoteFuncCall
 * together with the authentication callback given at construction, and the query methods also pass
 * 1 as a further argument. Singleton builds a new instance each time, after pointing
 * WCFEnvironment.ClientSettingsPath at the web application's Settings folder when an HTTP request
 * is present. Instances keep no state beyond the callback, and Dispose does nothing.
 */
using System;
using System.Collections.Generic;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.WCF.Client;
using LANDETRO.SEP.Store.Base.Data.Antivirus.Filters;
using LANDETRO.SEP.Store.Base.Data;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    /// <summary>
    /// This class connects to the WCF remote SEPStore antivirus store service.
    /// </summary>
    public class RemoteAvReporting : IDisposable
    {
        private const string Instance = "Instance_AVRep";
        private const string RemoteObj = "AVRepRemote";

        /// <summary>
        /// Passed to SingletonManagement with every remote call. The shown code sets it only in the
        /// constructor.
        /// </summary>
        private Func<bool> AuthenticateCallback;

        /// <summary>
        /// Create a remote antivirus reporting object.
        /// </summary>
        public RemoteAvReporting(Func<bool> authenticateCallback)
        {
            AuthenticateCallback = authenticateCallback;
        }

        //IDisposable
        void IDisposable.Dispose()
        {
        }

        /// <summary>
        /// Returns a fresh instance on each call, not a shared one. It changes the settings path
        /// only when both HttpContext.Current and the request's physical path are non-null;
        /// otherwise the earlier value stays.
        /// </summary>
        public static RemoteAvReporting Singleton(Func<bool> authenticateCallback)
        {
            if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request.PhysicalApplicationPath != null)
            {
                // Path.Combine inserts the separator when needed, so a physical path of C:\site
                // gives C:\site\Settings.
                WCFEnvironment.ClientSettingsPath = System.IO.Path.Combine(System.Web.HttpContext.Current.Request.PhysicalApplicationPath, @"Settings");
            }
            return new RemoteAvReporting(authenticateCallback);
        }

        /// <summary>
        /// Add an AntivirusEntry to the database
        /// </summary>
        /// <param name="entry">The new entry to be added, the ID of this entry will not be honored as it will be overwritten by the db.</param>
        public void AddEntry(AntivirusEntry entry)
        {
            // Unlike the query methods, this call passes no third argument to SingletonManagement.
            SingletonManagement.RemoteActionCall(() =>
            {
                // The lambda reads the current user when it runs, not when this object was built.
                // The using block disposes the client even if AddEntry throws.
                using (var client = new SEPClient<IAntivirusStore, SEPReauthFormsInspector>(Authentication.CurrentUser))
                {
                    client.Client.AddEntry(entry);
                }
            }, AuthenticateCallback);
        }

        /// <summary>
        /// Sorting and paging are done by the store, because the arguments are forwarded without
        /// any checks here.
        /// </summary>
        public List<AntivirusEntry> GetAntivirusEntries(AntivirusFilter filter, AntivirusEntryType sortField, bool ascending,
            int pageNumber, int pageSize)
        {
            return SingletonManagement.RemoteFuncCall<List<AntivirusEntry>>(() =>
            {
                using (var client = new SEPClient<IAntivirusStore, SEPReauthFormsInspector>(Authentication.CurrentUser))
                {
                    // The reply is returned from inside the using block, so the client is disposed
                    // only after the result has been received.
                    return client.Client.GetAntivirusEntries(filter, sortField, ascending, pageNumber, pageSize);
                }
            }, AuthenticateCallback, 1);
        }
        /// <summary>
        /// Get antivirus metadata about threats (names).
        /// </summary>
        public AntivirusMetadata GetAntivirusMetadata(string hostname)
        {
            return SingletonManagement.RemoteFuncCall<AntivirusMetadata>(() =>
            {
                using (var client = new SEPClient<IAntivirusStore, SEPReauthFormsInspector>(Authentication.CurrentUser))
                {
                    return client.Client.GetMetaData(hostname);
                }
            }, AuthenticateCallback, 1);
        }
        /// <summary>
        /// A summary of the antivirus entries
        /// </summary>
        public List<AntivirusSummary> GetAntivirusSummary(string tenantName, DateTime startDate, DateTime endDate)
        {
            return SingletonManagement.RemoteFuncCall<List<AntivirusSummary>>(() =>
            {
                using (var client = new SEPClient<IAntivirusStore, SEPReauthFormsInspector>(Authentication.CurrentUser))
                {
                    return client.Client.GetAntivirusSummary(tenantName,startDate,endDate);
                }
            }, AuthenticateCallback, 1);
        }
        /// <summary>
        /// Get threat information based on the daldarioId
        /// </summary>
        public Tuple<AntivirusEntry, DateTime, DateTime> GetThreatInfo(String daldarioId)
        {
            // The service's tuple is returned exactly as received, and this code gives no meaning
            // to its two DateTime items.
            return SingletonManagement.RemoteFuncCall<Tuple<AntivirusEntry, DateTime, DateTime>>(() =>
            {
                using (var client = new SEPClient<IAntivirusStore, SEPReauthFormsInspector>(Authentication.CurrentUser))
                {
                    return client.Client.GetThreatInfo(daldarioId);
                }
            }, AuthenticateCallback, 1);
        }
        /// <summary>
        /// Get the overall threat severity.
        /// </summary>
        public Dictionary<ObjectStatus, int> GetThreatSeverity()
        {
            // The counts per ObjectStatus come straight from the service, and statuses that are
            // absent are not filled in here.
            return SingletonManagement.RemoteFuncCall<Dictionary<ObjectStatus, int>>(() =>
            {
                using (var client = new SEPClient<IAntivirusStore, SEPReauthFormsInspector>(Authentication.CurrentUser))
                {
                    return client.Client.GetThreatSeverity();
                }
            }, AuthenticateCallback, 1);
        }
        /// <summary>
        /// Get the status info for threats
        /// </summary>
        public Dictionary<StorageLocation, int> GetThreatStatus()
        {
            return SingletonManagement.RemoteFuncCall<Dictionary<StorageLocation, int>>(() =>
            {
                using (var client = new SEPClient<IAntivirusStore, SEPReauthFormsInspector>(Authentication.CurrentUser))
                {
                    return client.Client.GetThreatStatus();
                }
            }, AuthenticateCallback, 1);
        }
        /// <summary>
        /// Get the status info for a certain threat
        /// </summary>
        public Dictionary<StorageLocation, int> GetThreatStatusForThreat(string threatName)
        {
            // threatName is forwarded unchanged, and a null or empty name is not rejected on this
            // side.
            return SingletonManagement.RemoteFuncCall<Dictionary<StorageLocation, int>>(() =>
            {
                using (var client = new SEPClient<IAntivirusStore, SEPReauthFormsInspector>(Authentication.CurrentUser))
                {
                    return client.Client.GetThreatStatusForThreat(threatName);
                }
            }, AuthenticateCallback, 1);
        }
    }
}
