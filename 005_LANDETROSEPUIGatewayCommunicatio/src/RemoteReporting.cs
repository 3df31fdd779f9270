/*
 * Wraps the reporting service so gateway code can add, read, update and delete report
 * configurations, schedules and generated reports through one object. Each public operation first
 * checks a static replacement object, and if the matching delegate is set, it runs that delegate
 * instead of contacting the service. Otherwise it hands a lambda to
 * SingletonManagement.RemoteActionCall for void operations, or to RemoteFuncCall for those with a
 * result, together with the authentication callback given at construction. Inside the lambda a new
 * SEPClient for IReporting is opened, used for exactly one call with the caller's arguments, and
 * disposed. Instances come from Singleton, which also points the process-wide WCF client settings
 * path at the web application's Settings folder when a request is available.
 */
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.WCF.Client;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    /// <summary>
    /// Keeps no per-call state apart from the authentication callback, so one instance can serve
    /// any number of calls. Tenant names, GUID strings and other arguments are forwarded unchanged
    /// to the service, and no argument checking happens in this class.
    /// </summary>
    public class RemoteReporting : IDisposable
    {
        private const string Instance = "Instance_Reporting";

        private const string RemoteObj = "ReportingRemote";

        /// <summary>
        /// Static, so it is shared by every instance and every thread in the process; while it is
        /// null, every method goes to the service. Only SetupMocksForUnitTests assigns it, so once
        /// set it stays in effect until it is replaced, including by null.
        /// </summary>
        static MockRemoteReporting _mockObj = null;

        /// <summary>
        /// Replaces the static object that every method consults, and passing null restores remote
        /// calls everywhere. Any delegate left null on the supplied object still lets its method
        /// fall through to the service, so a caller can replace some operations and leave the rest
        /// live.
        /// </summary>
        internal static void SetupMocksForUnitTests(MockRemoteReporting mockObj)
        {
            _mockObj = mockObj;
        }

        /// <summary>
        /// Stored once by the constructor and handed to SingletonManagement on every remote call;
        /// this class never invokes it itself, and a null callback is stored and passed on as
        /// given.
        /// </summary>
        private Func<bool> AuthenticateCallback;

        #region Class Implementation
        /// <summary>
        /// This is a overloaded constructor with an callback method which will be provided by the
        /// consumer of this class wrapper. The callback function performs authentication.
        /// </summary>
        /// <param name="authenticateCallback">
        /// The callback function which will be consumed by this class.
        /// </param>
        public RemoteReporting(Func<bool> authenticateCallback)
        {
            AuthenticateCallback = authenticateCallback;
        }

        void IDisposable.Dispose()
        {

        }
        #endregion

        /// <summary>
        /// Despite its name, this returns a new instance on every call. The only shared effect is
        /// the static ClientSettingsPath, which each call made during a web request overwrites for
        /// the whole process.
        /// </summary>
        public static RemoteReporting Singleton(Func<bool> authenticateCallback)
        {
            // Any exception thrown while reading the current request is swallowed. Creating the
            // wrapper therefore never fails because of the settings path, and in that case the
            // path keeps its previous value.
            try
            {
                // Both the context and its physical path must be present before the path is
                // rebuilt. For example, a physical path of C:\site\ becomes C:\site\Settings
                // through Path.Combine. Outside a web request the check fails and nothing is
                // changed.
                if (HttpContext.Current != null && HttpContext.Current.Request.PhysicalApplicationPath != null)
                {
                    // This path will change everytime a valid request is made for the providers
                    // This will ensure that the correct shared config file path is used whenever a remoting call is made
                    LANDETRO.Common.WCF.Base.WCFEnvironment.ClientSettingsPath = Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, "Settings");
                }
            }
            catch
            {
                // Do Nothing. Not running in a www server
            }

            var result = new RemoteReporting(authenticateCallback);

            return result;
        }

        public void AddCustomReportConfiguration(string tenantName, CustomReportConfigData reportConfigData)
        {
            // Both checks are needed, because a replacement object may exist without this
            // particular delegate, and then the call still goes to the service. The delegate
            // receives none of the arguments, so tenantName and reportConfigData are ignored on
            // this path.
            if (_mockObj != null && _mockObj.MockAddCustomReportConfiguration != null)
            {
                _mockObj.MockAddCustomReportConfiguration();
                return;
            }
            // The work is passed as a lambda along with the callback. Because the client is
            // created inside the lambda, every run of the lambda opens its own client and disposes
            // it when the service call returns or throws.
            SingletonManagement.RemoteActionCall(() =>
            {
                // Authentication.Yes is the mode used by every operation in this class except the
                // branch of GetReportInfo taken when the current principal is not an SEPPrincipal.
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                {
                    client.Client.AddCustomReportConfiguration(tenantName, reportConfigData);
                }

            }, AuthenticateCallback);
        }

        public void AddReportScheduleConfiguration(string tenantName, ScheduledReportConfigData scheduledReportConfigData)
        {
            // The replacement delegate takes no parameters, so the schedule data passed in never
            // reaches it, and the method returns without calling the service.
            if (_mockObj != null && _mockObj.MockAddReportScheduleConfiguration != null)
            {
                _mockObj.MockAddReportScheduleConfiguration();
                return;
            }
            SingletonManagement.RemoteActionCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                {
                    client.Client.AddReportScheduleConfiguration(tenantName, scheduledReportConfigData);
                }

            }, AuthenticateCallback);
        }

        /// <summary>
        /// The configuration is identified by a GUID held as a string. It is forwarded unparsed, so
        /// its format is not checked before the service sees it.
        /// </summary>
        public void DeleteCustomReportConfiguration(string tenantName, string reportConfigGuid)
        {
            if (_mockObj != null && _mockObj.MockDeleteCustomReportConfiguration != null)
            {
                _mockObj.MockDeleteCustomReportConfiguration();
                return;
            }
            // Void operations use RemoteActionCall, which receives only the lambda and the
            // callback, without the extra value that the result-returning methods pass.
            SingletonManagement.RemoteActionCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                {
                    client.Client.DeleteCustomReportConfiguration(tenantName, reportConfigGuid);
                }

            }, AuthenticateCallback);
        }

        public void DeleteReport(string tenantName, string reportGuid)
        {
            // As with the other void operations, a set replacement delegate both runs and ends the
            // method, so no client is created on that path.
            if (_mockObj != null && _mockObj.MockDeleteReport != null)
            {
                _mockObj.MockDeleteReport();
                return;
            }
            SingletonManagement.RemoteActionCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                {
                    client.Client.DeleteReport(tenantName, reportGuid);
                }

            }, AuthenticateCallback);
        }

        /// <summary>
        /// Takes the schedule's GUID string rather than a configuration object, and forwards it
        /// exactly as received along with the tenant name.
        /// </summary>
        public void DeleteReportScheduleConfiguration(string tenantName, string reportScheduleGuid)
        {
            if (_mockObj != null && _mockObj.MockDeleteReportScheduleConfiguration != null)
            {
                _mockObj.MockDeleteReportScheduleConfiguration();
                return;
            }
            SingletonManagement.RemoteActionCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                {
                    client.Client.DeleteReportScheduleConfiguration(tenantName, reportScheduleGuid);
                }

            }, AuthenticateCallback);
        }

        /// <summary>
        /// Returns the SEPJobTicket produced by the service call, or the one supplied by the
        /// replacement delegate.
        /// </summary>
        public SEPJobTicket GenerateReport(string tenantName, ReportConfigData configurationData)
        {
            if (_mockObj != null && _mockObj.MockGenerateReport != null)
            {
                return _mockObj.MockGenerateReport();
            }
            // RemoteFuncCall receives the lambda, the callback and the literal 1 marked logVal,
            // which every result-returning method in this class passes. The value returned by the
            // lambda is what the caller receives.
            return SingletonManagement.RemoteFuncCall(() =>
            {
                // The using statement without braces covers only the return statement. The service
                // result is obtained first, and the client is disposed as control leaves the
                // lambda.
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                    return client.Client.GenerateReport(tenantName, configurationData);
            }, AuthenticateCallback, 1 /*logVal*/);
        }

        public IEnumerable<CustomReportConfigData> GetAllCustomReportConfigsForUser(string tenantName)
        {
            if (_mockObj != null && _mockObj.MockGetAllCustomReportConfigsForUser != null)
            {
                // A replacement delegate supplies the whole result, which is handed straight back
                // without passing through RemoteFuncCall. A null from the delegate reaches the
                // caller as null.
                return _mockObj.MockGetAllCustomReportConfigsForUser();
            }
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                    return client.Client.GetAllCustomReportConfigsForUser(tenantName);

            }, AuthenticateCallback, 1 /*logVal*/);
        }

        public IEnumerable<CustomReportConfigData> GetAllFavouriteReportConfigsForUser(string tenantName)
        {
            if (_mockObj != null && _mockObj.MockGetAllFavouriteReportConfigsForUser != null)
            {
                return _mockObj.MockGetAllFavouriteReportConfigsForUser();
            }
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                    return client.Client.GetAllFavouriteReportConfigsForUser(tenantName);

            }, AuthenticateCallback, 1 /*logVal*/);
        }

        public IEnumerable<Report> GetAllGeneratedReportsForUser(string tenantName)
        {
            if (_mockObj != null && _mockObj.MockGetAllGeneratedReportsForUser != null)
            {
                return _mockObj.MockGetAllGeneratedReportsForUser();
            }
            // The sequence is returned exactly as the service call produced it, and this method
            // neither copies nor filters it.
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                    return client.Client.GetAllGeneratedReportsForUser(tenantName);

            }, AuthenticateCallback, 1 /*logVal*/);
        }

        public IEnumerable<ScheduledReportConfigData> GetAllReportScheduleConfigurations(string tenantName)
        {
            if (_mockObj != null && _mockObj.MockGetAllReportScheduleConfigurations != null)
            {
                return _mockObj.MockGetAllReportScheduleConfigurations();
            }
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                    return client.Client.GetAllReportScheduleConfigurations(tenantName);

            }, AuthenticateCallback, 1 /*logVal*/);
        }

        /// <summary>
        /// reportOccurrence is forwarded as given, so any filtering by occurrence takes place in
        /// the service call.
        /// </summary>
        public IEnumerable<ScheduledReportConfigData> GetAllReportScheduleConfigurationsByOccurrence(string tenantName, ReportOccurrence reportOccurrence)
        {
            if (_mockObj != null && _mockObj.MockGetAllReportScheduleConfigurationsByOccurrence != null)
            {
                return _mockObj.MockGetAllReportScheduleConfigurationsByOccurrence();
            }
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                    return client.Client.GetAllReportScheduleConfigurationsByOccurrence(tenantName, reportOccurrence);

            }, AuthenticateCallback, 1 /*logVal*/);
        }

        /// <summary>
        /// reportTypeId is forwarded as a raw int without a range check here, so any value,
        /// including zero or a negative number, reaches the service.
        /// </summary>
        public IEnumerable<ScheduledReportConfigData> GetAllReportScheduleConfigurationsByType(string tenantName, int reportTypeId)
        {
            if (_mockObj != null && _mockObj.MockGetAllReportScheduleConfigurationsByType != null)
            {
                return _mockObj.MockGetAllReportScheduleConfigurationsByType();
            }
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                    return client.Client.GetAllReportScheduleConfigurationsByType(tenantName, reportTypeId);

            }, AuthenticateCallback, 1 /*logVal*/);
        }

        public IEnumerable<ScheduledReportConfigData> GetAllScheduleConfigsForUser(string tenantName)
        {
            if (_mockObj != null && _mockObj.MockGetAllScheduleConfigsForUser != null)
            {
                return _mockObj.MockGetAllScheduleConfigsForUser();
            }
            // Takes only the tenant name. Any narrowing to the current user is left to the service
            // call, since no user identity is passed from here.
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                    return client.Client.GetAllScheduleConfigsForUser(tenantName);

            }, AuthenticateCallback, 1 /*logVal*/);
        }

        public IEnumerable<Report> GetAllSharedReportsForUser(string tenantName)
        {
            if (_mockObj != null && _mockObj.MockGetAllSharedReportsForUser != null)
            {
                return _mockObj.MockGetAllSharedReportsForUser();
            }
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                    return client.Client.GetAllSharedReportsForUser(tenantName);

            }, AuthenticateCallback, 1 /*logVal*/);
        }

        /// <summary>
        /// Returns a single configuration looked up by the GUID string. Whatever the service call
        /// returns for an unknown GUID, or whatever it throws, is passed straight back.
        /// </summary>
        public CustomReportConfigData GetCustomReportConfiguration(string tenantName, string reportConfigurationGuid)
        {
            if (_mockObj != null && _mockObj.MockGetCustomReportConfiguration != null)
            {
                return _mockObj.MockGetCustomReportConfiguration();
            }
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                    return client.Client.GetCustomReportConfiguration(tenantName, reportConfigurationGuid);

            }, AuthenticateCallback, 1 /*logVal*/);
        }

        public IEnumerable<CustomReportConfigData> GetCustomReportConfigurations(string tenantName)
        {
            if (_mockObj != null && _mockObj.MockGetCustomReportConfigurations != null)
            {
                return _mockObj.MockGetCustomReportConfigurations();
            }
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                    return client.Client.GetCustomReportConfigurations(tenantName);

            }, AuthenticateCallback, 1 /*logVal*/);
        }

        public Report GetReport(string tenantName, string reportGuid)
        {
            if (_mockObj != null && _mockObj.MockGetReport != null)
            {
                return _mockObj.MockGetReport();
            }
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                    return client.Client.GetReport(tenantName, reportGuid);

            }, AuthenticateCallback, 1 /*logVal*/);
        }

        /// <summary>
        /// The dictionary is returned as the service produced it. A caller indexing it directly
        /// gets KeyNotFoundException for any ReportConfigurationTypes value it does not contain.
        /// </summary>
        public Dictionary<ReportConfigurationTypes, int> GetReportCounts(string tenantName)
        {
            if (_mockObj != null && _mockObj.MockGetReportCounts != null)
            {
                return _mockObj.MockGetReportCounts();
            }
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                    return client.Client.GetReportCounts(tenantName);

            }, AuthenticateCallback, 1 /*logVal*/);
        }

        /// <summary>
        /// sharedOnly is forwarded unchanged, so the same method yields either count, depending on
        /// that flag.
        /// </summary>
        public int GetReportGeneratedCount(string tenantName, bool sharedOnly)
        {
            if (_mockObj != null && _mockObj.MockGetReportGeneratedCount != null)
            {
                return _mockObj.MockGetReportGeneratedCount();
            }
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                    return client.Client.GetReportGeneratedCount(tenantName, sharedOnly);

            }, AuthenticateCallback, 1 /*logVal*/);
        }

        public ReportInfo GetReportInfo(string tenantName, string reportGuid)
        {
            if (_mockObj != null && _mockObj.MockGetReportInfo != null)
            {
                return _mockObj.MockGetReportInfo();
            }
            // The identity check is made inside the lambda, so it reads the thread principal at
            // the time the lambda runs, not when GetReportInfo was entered.
            return SingletonManagement.RemoteFuncCall(() =>
            {
                // When the principal is an SEPPrincipal, the authenticated client is used and the
                // method returns from inside this if. Because the using statement has no braces,
                // its return is the whole body of the if.
                if (System.Threading.Thread.CurrentPrincipal is LANDETRO.SEP.Base.SEPPrincipal)
                    using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                        return client.Client.GetReportInfo(tenantName, reportGuid);
                // Reached only when the principal is not an SEPPrincipal, including when it is
                // null, because a null reference fails an is test. This opens the client with
                // Authentication.No for the same request.
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.No))
                    return client.Client.GetReportInfo(tenantName, reportGuid);
            }, AuthenticateCallback, 1 /*logVal*/);
        }

        /// <summary>
        /// startDate and endDate are forwarded unchanged, including their DateTimeKind. Nothing
        /// here checks that the start precedes the end.
        /// </summary>
        public IEnumerable<Report> GetReports(string tenantName, DateTime startDate, DateTime endDate)
        {
            if (_mockObj != null && _mockObj.MockGetReports != null)
            {
                return _mockObj.MockGetReports();
            }

            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                    return client.Client.GetReports(tenantName, startDate, endDate);

            }, AuthenticateCallback, 1 /*logVal*/);
        }

        /// <summary>
        /// Adds reportTypeId to the same date range as GetReports. All four values are forwarded
        /// together in the order the service method declares them.
        /// </summary>
        public IEnumerable<Report> GetReportsByType(string tenantName, DateTime startDate, DateTime endDate, int reportTypeId)
        {
            if (_mockObj != null && _mockObj.MockGetReportsByType != null)
            {
                return _mockObj.MockGetReportsByType();
            }

            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                    return client.Client.GetReportsByType(tenantName, startDate, endDate, reportTypeId);

            }, AuthenticateCallback, 1 /*logVal*/);
        }

        public ScheduledReportConfigData GetReportScheduleConfiguration(string tenantName, string reportScheduleGuid)
        {
            if (_mockObj != null && _mockObj.MockGetReportScheduleConfiguration != null)
            {
                return _mockObj.MockGetReportScheduleConfiguration();
            }
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                    return client.Client.GetReportScheduleConfiguration(tenantName, reportScheduleGuid);

            }, AuthenticateCallback, 1 /*logVal*/);
        }

        /// <summary>
        /// The parameter is named tenant instead of tenantName but plays the same role, and
        /// favouriteOnly is passed through as given.
        /// </summary>
        public int GetReportScheduleConfigurationCount(string tenant, bool favouriteOnly)
        {
            if (_mockObj != null && _mockObj.MockGetReportScheduleConfigurationCount != null)
            {
                return _mockObj.MockGetReportScheduleConfigurationCount();
            }
            return SingletonManagement.RemoteFuncCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                    return client.Client.GetReportScheduleConfigurationCount(tenant, favouriteOnly);

            }, AuthenticateCallback, 1 /*logVal*/);
        }

        public void SetCustomConfigFavouriteStatus(string tenantName, string reportGuid, bool favStatus)
        {
            // The replacement delegate does not see favStatus, so a substitute cannot tell whether
            // the caller asked to set or clear the flag.
            if (_mockObj != null && _mockObj.MockSetCustomConfigFavouriteStatus != null)
            {
                _mockObj.MockSetCustomConfigFavouriteStatus();
                return;
            }
            SingletonManagement.RemoteActionCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                {
                    client.Client.SetCustomConfigFavouriteStatus(tenantName, reportGuid, favStatus);
                }

            }, AuthenticateCallback);
        }

        /// <summary>
        /// Unlike the other operations, this method consults no replacement delegate. It always
        /// goes through RemoteActionCall to the service, even when SetupMocksForUnitTests has
        /// supplied an object.
        /// </summary>
        public void SetCustomConfigSharedStatus(string activeTenant, string reportGuid, ReportAccessType sharedType)
        {
            SingletonManagement.RemoteActionCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                    client.Client.SetCustomConfigSharedStatus(activeTenant, reportGuid, sharedType);
            }, AuthenticateCallback);
        }

        /// <summary>
        /// Sends the whole configuration object to the service. This class keeps no copy of it, so
        /// later changes to the object by the caller do not reach the service through this wrapper.
        /// </summary>
        public void UpdateCustomReportConfiguration(string tenantName, CustomReportConfigData reportConfigData)
        {
            if (_mockObj != null && _mockObj.MockUpdateCustomReportConfiguration != null)
            {
                _mockObj.MockUpdateCustomReportConfiguration();
                return;
            }
            SingletonManagement.RemoteActionCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                {
                    client.Client.UpdateCustomReportConfiguration(tenantName, reportConfigData);
                }

            }, AuthenticateCallback);
        }

        /// <summary>
        /// Sends the new schedule data with the tenant name in a single call, and no separate read
        /// happens first to compare old and new values.
        /// </summary>
        public void UpdateReportScheduleConfiguration(string tenantName, ScheduledReportConfigData newScheduledConfigData)
        {
            if (_mockObj != null && _mockObj.MockUpdateReportScheduleConfiguration != null)
            {
                _mockObj.MockUpdateReportScheduleConfiguration();
                return;
            }
            SingletonManagement.RemoteActionCall(() =>
            {
                using (var client = new SEPClient<IReporting, SEPReauthFormsInspector>(Authentication.Yes))
                {
                    client.Client.UpdateReportScheduleConfiguration(tenantName, newScheduledConfigData);
                }

            }, AuthenticateCallback);
        }
    }
}
