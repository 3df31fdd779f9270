/*
 * Tests whether the internet can be reached, either directly or through a tenant's configured
 * proxy, by downloading one test file with an injected web client. TestProxy looks up the tenant's
 * settings in the policy cache and passes either null or a proxy description to
 * TestInternetAccessibility. That method catches every exception from the download and turns it
 * into an SEPProxyTestResult, using the two Convert overloads to map WebException and HTTP
 * statuses onto the service's own enums. Init should run before the tests, since it sets the trace
 * category and the address and file name they use.
 */
using System;
using System.Configuration;
using System.Net;

using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.PEU.Base.Proxy;
using LANDETRO.SEP.Core.PEU.Base;

using LANDETRO.Common.Utilities;
using LANDETRO.Common;

namespace LANDETRO.SEP.Core.PEU
{
    public class Proxy : WCFJobService, IProxy
    {
        /// <summary>
        /// One client is kept for the service's lifetime and reused by every test, so each test
        /// must set its Proxy before downloading; UnInit disposes it.
        /// </summary>
        private LANDETRO.SEP.Core.PEU.Base.Proxy.ISEPWebClient webClient;

        /// <summary>
        /// Default probe address; Init replaces it only when the ProxyURLToTest app setting is
        /// present and not empty.
        /// </summary>
        private string urlToTest = "http://downloads.example/alradex/ong_test.txt";
        /// <summary>
        /// Name passed to DownloadFile as the download target; Init can override it with the
        /// ProxyFileNameToDownload setting.
        /// </summary>
        private string fileNameToDownload = "ong_test.txt";

        /// <summary>
        /// Uses the concrete web client and leaves the base class's policy cache as it is.
        /// </summary>
        public Proxy()
        {
            webClient = new LANDETRO.SEP.Core.PEU.Base.Proxy.SEPWebClient();
        }

        /// <summary>
        /// Lets a caller supply the web client and policy cache instead of the built-in ones.
        /// </summary>
        public Proxy(LANDETRO.SEP.Core.PEU.Base.Proxy.ISEPWebClient webClient, IPolicyCache policyCache)
        {
            this.webClient = webClient;
            // Assigns a static field through the base type, so the supplied cache is shared with
            // other instances, not only this one.
            WCFJobService.policyCache = new Lazy<IPolicyCache>(() => policyCache);
        }

        public override bool Init(string configDir)
        {
            TraceCategory = "PEUProxy";

            // A missing or empty setting keeps the default value, so configuration can only
            // override it, never clear it.
            string urlToTestFromConfig = ConfigurationManager.AppSettings["ProxyURLToTest"];
            if (!string.IsNullOrEmpty(urlToTestFromConfig))
            {
                urlToTest = urlToTestFromConfig;
            }

            string fileNameToDownloadFromConfig = ConfigurationManager.AppSettings["ProxyFileNameToDownload"];
            if (!string.IsNullOrEmpty(fileNameToDownloadFromConfig))
            {
                fileNameToDownload = fileNameToDownloadFromConfig;
            }

            Logger.Info("Init: Testing against url [{0}], with file [{1}]", TraceCategory, urlToTest, fileNameToDownload);
            return base.Init(configDir);
        }

        public override void UnInit()
        {
            // Dispose and base.UnInit share one try block, so an exception from Dispose is logged
            // and base.UnInit is then skipped.
            try
            {
                // The cast throws if the client does not implement IDisposable; the catch below
                // logs that like any other error.
                if (webClient != null)
                {
                    ((IDisposable)webClient).Dispose();
                }

                base.UnInit();
            }
            catch (Exception e)
            {
                Logger.Error("UnInit: Unhandled error:  {0}", TraceCategory, e.ToString());
            }
        }

        public SEPProxyTestResult TestInternetAccessibility(SEPProxySettings proxySettings)
        {
            Logger.Info("TestProxy: Proxy Settings >>", TraceCategory);

            // Both statuses start as Unknown; only a completed download sets Success, and only an
            // HTTP protocol error sets the status code.
            SEPProxyTestResult result = new SEPProxyTestResult();
            result.ResultStatus = SEPProxyStatus.Unknown;
            result.ResultStatusCode = SEPProxyStatusCode.Unknown;

            try
            {
                if (proxySettings != null)
                {
                    Logger.Info("TestProxy: Proxy settings provided", TraceCategory);
                    string userName = proxySettings.ProxyUsername;
                    string password = proxySettings.ProxyPassword;
                    string proxyIpOrName = proxySettings.ProxyServerAddress;
                    int proxyPort = proxySettings.ProxyPort;

                    WebProxy webProxy = new WebProxy(proxyIpOrName, proxyPort);
                    // Sets the user name and password from the settings as the proxy's credentials
                    // for Basic authentication.
                    webProxy.Credentials = new NetworkCredential(userName, password).GetCredential(urlToTest, proxyPort, "Basic");

                    webClient.Proxy = webProxy;
                    webClient.DownloadFile(urlToTest, fileNameToDownload);
                }
                else
                {
                    Logger.Info("TestProxy: Proxy settings to be bypassed", TraceCategory);
                    // The client is shared across calls, so a proxy set by an earlier test is
                    // cleared here before a direct download.
                    webClient.Proxy = null;
                    webClient.DownloadFile(urlToTest, fileNameToDownload);
                }

                result.ResultStatus = SEPProxyStatus.Success;
                Logger.Info("TestProxy: Success ", TraceCategory);
            }
            catch (ArgumentNullException argNullEx)
            {
                // Null-argument and not-supported failures record only their message and leave
                // both statuses at Unknown.
                Logger.Info("ExecuteWebClientOperation: Failed with argument null exception, with [{0}]", TraceCategory, argNullEx.ToString());
                result.DetailedMessage = argNullEx.Message;
            }
            catch (WebException webEx)
            {
                Logger.Info("ExecuteWebClientOperation: Failed with web exception, with [{0}]", TraceCategory, webEx.ToString());

                // Every WebException sets the status from its WebExceptionStatus. For example, a
                // proxy refusing credentials ends as ProtocolError, code
                // ProxyAuthenticationRequired, message "StatusCode 407 - " plus the server's
                // description.
                result.ResultStatus = Convert(webEx.Status);

                if (webEx.Status == WebExceptionStatus.ProtocolError)
                {
                    // A protocol error may carry no HTTP response; then only the exception message
                    // is kept and the status code stays Unknown.
                    HttpWebResponse response = webEx.Response as HttpWebResponse;

                    if (response != null)
                    {
                        result.ResultStatusCode = Convert(response.StatusCode);
                        result.DetailedMessage = string.Format("StatusCode {0} - {1}", (int)response.StatusCode, response.StatusDescription);
                    }
                    else
                    {
                        result.DetailedMessage = webEx.Message;
                    }
                }
                else
                {
                    result.DetailedMessage = webEx.Message;
                }
            }
            catch (NotSupportedException nsEx)
            {
                Logger.Info("ExecuteWebClientOperation: Failed with not supported exception, with [{0}]", TraceCategory, nsEx.ToString());
                result.DetailedMessage = nsEx.Message;
            }
            catch (Exception e)
            {
                // Ensures no exception leaves this method; callers always get a result object,
                // even for unexpected failures.
                Logger.Info("ExecuteWebClientOperation: Failed with general exception, with [{0}]", TraceCategory, e.ToString());
                result.DetailedMessage = e.Message;
            }

            Logger.Info("TestProxy: Result [{0}], Code [{1}], DetailedMessage [{2}] ", TraceCategory, result.ResultStatus, result.ResultStatusCode, result.DetailedMessage);

            return result;
        }

        public SEPProxyTestResult TestProxy(string tenantName)
        {
            Logger.Info("TestProxy: Tenant [{0}] >>", TraceCategory, tenantName);

            SEPProxyTestResult result = new SEPProxyTestResult();
            result.ResultStatus = SEPProxyStatus.Unknown;
            result.ResultStatusCode = SEPProxyStatusCode.Unknown;

            // A tenant with no settings is treated the same as one with UseProxy set to false and
            // is tested with a direct connection.
            LANDETRO.SEP.Core.ConfigurationService.Base.Settings.Settings settings = PolicyCache.GetSettings(tenantName);

            if (settings == null || settings.UseProxy == false)
            {
               result = TestInternetAccessibility(null);
            }
            else
            {
               // Copies the tenant's proxy user name, password, address and port so
               // TestInternetAccessibility builds a WebProxy from them.
               SEPProxySettings proxySettings = new LANDETRO.SEP.Core.PEU.Base.Proxy.SEPProxySettings(settings.ProxyUserName, settings.ProxyPassword, settings.ProxyServerAddress, settings.ProxyServerPort);
               result = TestInternetAccessibility(proxySettings);
            }

            Logger.Info("TestProxy: Result [{0}], Code [{1}], DetailedMessage [{2}] ", TraceCategory, result.ResultStatus, result.ResultStatusCode, result.DetailedMessage);

            return result;
        }

        private SEPProxyStatus Convert(WebExceptionStatus webStatus)
        {
            // Starts at UnknownError, which is also the default branch, so any status not listed
            // below maps to UnknownError.
            SEPProxyStatus toReturn = SEPProxyStatus.UnknownError;

            switch (webStatus)
            {
                case WebExceptionStatus.CacheEntryNotFound: toReturn = SEPProxyStatus.CacheEntryNotFound; break;
                case WebExceptionStatus.ConnectFailure: toReturn = SEPProxyStatus.ConnectFailure; break;
                case WebExceptionStatus.ConnectionClosed: toReturn = SEPProxyStatus.ConnectionClosed; break;
                case WebExceptionStatus.KeepAliveFailure: toReturn = SEPProxyStatus.KeepAliveFailure; break;
                case WebExceptionStatus.MessageLengthLimitExceeded: toReturn = SEPProxyStatus.MessageLengthLimitExceeded; break;
                case WebExceptionStatus.NameResolutionFailure: toReturn = SEPProxyStatus.NameResolutionFailure; break;
                case WebExceptionStatus.Pending: toReturn = SEPProxyStatus.Pending; break;
                case WebExceptionStatus.PipelineFailure: toReturn = SEPProxyStatus.PipelineFailure; break;
                // Only ProtocolError leads the caller to read the HTTP response for a detailed
                // status code.
                case WebExceptionStatus.ProtocolError: toReturn = SEPProxyStatus.ProtocolError; break;
                case WebExceptionStatus.ProxyNameResolutionFailure: toReturn = SEPProxyStatus.ProxyNameResolutionFailure; break;
                case WebExceptionStatus.ReceiveFailure: toReturn = SEPProxyStatus.ReceiveFailure; break;
                case WebExceptionStatus.RequestCanceled: toReturn = SEPProxyStatus.RequestCanceled; break;
                case WebExceptionStatus.RequestProhibitedByCachePolicy: toReturn = SEPProxyStatus.RequestProhibitedByCachePolicy; break;
                case WebExceptionStatus.RequestProhibitedByProxy: toReturn = SEPProxyStatus.RequestProhibitedByProxy; break;
                case WebExceptionStatus.SecureChannelFailure: toReturn = SEPProxyStatus.SecureChannelFailure; break;
                case WebExceptionStatus.SendFailure: toReturn = SEPProxyStatus.SendFailure; break;
                case WebExceptionStatus.ServerProtocolViolation: toReturn = SEPProxyStatus.ServerProtocolViolation; break;
                // Listed for completeness; a thrown WebException normally carries a failure status
                // rather than Success.
                case WebExceptionStatus.Success: toReturn = SEPProxyStatus.Success; break;
                case WebExceptionStatus.Timeout: toReturn = SEPProxyStatus.Timeout; break;
                case WebExceptionStatus.TrustFailure: toReturn = SEPProxyStatus.TrustFailure; break;
                case WebExceptionStatus.UnknownError: toReturn = SEPProxyStatus.UnknownError; break;
                default :
                    toReturn = SEPProxyStatus.UnknownError; break;
            }

            return toReturn;
        }

        private SEPProxyStatusCode Convert(HttpStatusCode httpStatusCode)
        {
            // Most codes are matched to an SEPProxyStatusCode member by name through ToString and
            // Enum.TryParse.
            SEPProxyStatusCode toReturn = SEPProxyStatusCode.Unknown;

            switch (httpStatusCode)
            {
                // HttpStatusCode gives these values two names each, for example 300 as both
                // MultipleChoices and Ambiguous, so ToString may return either; explicit cases
                // keep the mapping fixed regardless of the name chosen.
                case HttpStatusCode.MultipleChoices: toReturn = SEPProxyStatusCode.MultipleChoices; break;
                case HttpStatusCode.Found: toReturn = SEPProxyStatusCode.Found; break;
                case HttpStatusCode.TemporaryRedirect: toReturn = SEPProxyStatusCode.TemporaryRedirect; break;
                case HttpStatusCode.SeeOther: toReturn = SEPProxyStatusCode.SeeOther; break;
                default :
                    // Matching is by member name, so a code such as NotFound converts only if
                    // SEPProxyStatusCode has a member spelled exactly NotFound.
                    Enum.TryParse<SEPProxyStatusCode>(httpStatusCode.ToString(), out toReturn); break;
            }

            return toReturn;
        }
    }
}
