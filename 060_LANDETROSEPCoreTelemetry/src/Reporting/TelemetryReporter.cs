/*
 * Runs a single, process-wide timer that collates the telemetry logs into an XML report, encrypts
 * it with RC4, Base64-encodes it and posts it over HTTP. Start creates the one instance under a
 * lock. The constructor schedules the first run either after a configured number of seconds or at
 * a random point after the next local midnight, and the timer then repeats every 24 hours. Each
 * tick calls CollateAndTransmit, which retries CallHome after general failures within a 24-hour
 * budget but stops at the first SEPTelemetryException. CallHome checks the call-home URL, lists
 * the tenants, applies the first tenant's proxy settings and posts the payload with Basic
 * authentication.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.Telemetry.Base;
using LANDETRO.SEP.Core.Telemetry.Base.Exceptions;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.WCF.Client;
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace LANDETRO.SEP.Core.Telemetry.Reporting
{
    /// <summary>
    /// Constructs telemetry report and transmits it.
    /// </summary>
    public class TelemetryReporter
    {
        /// <summary>
        /// Guards the check and the assignment of reporterInstance in Start and Stop, so concurrent
        /// Start calls create at most one reporter.
        /// </summary>
        static object _lock = new object();
        static string LoggingCategory = "Telemetry";
        static TelemetryReporter reporterInstance = null;

        /// <summary>
        /// Kept as a field so the timer stays referenced, and so it is not collected while the
        /// reporter lives, and so Stop can dispose it. It stays null if the constructor threw
        /// before creating it.
        /// </summary>
        Timer transmissionTimer;
        /// <summary>
        /// Holds the first delay at first. CollateAndTransmit forces it to 24 hours. It feeds the
        /// "next transmission" log lines and the retry time budget.
        /// </summary>
        TimeSpan timeToNextTransmission;

        /// <summary>
        /// Constructor
        /// </summary>
        private TelemetryReporter()
        {
            //*Transmission is done at a random time once per day
            try
            {
                //*DEBUG  - Send in X seconds
                double? sendInXSeconds = TelemetrySettings.RunTelemetryInXSeconds;
                if (sendInXSeconds != null)
                {
                    // Values below one second are rejected. The exception is caught at the end of
                    // the constructor, which leaves no timer and a zero delay.
                    if (sendInXSeconds < 1)
                    {
                        throw new SEPTelemetryException(TelemetryErrorType.InvalidSendInXSecondsValue);
                    }

                    timeToNextTransmission = TimeSpan.FromSeconds((double)sendInXSeconds);
                    // The due time is the configured delay in milliseconds. The period is fixed at
                    // 24 hours, so later runs follow at daily intervals from the first one.
                    transmissionTimer = new Timer(transmissionTimer_Elapsed, null, Convert.ToInt64(timeToNextTransmission.TotalMilliseconds, CultureInfo.InvariantCulture), (long)TimeSpan.FromHours(24).TotalMilliseconds);
                }
                else
                {
                    //*When should the next transmission occur?
                    DateTime now = DateTime.Now;
                    DateTime tomorrow = now.AddHours(24);
                    // Whole seconds from now until 00:00:01 of the next day. For example, at
                    // 22:00:00 this is 2 h 0 m 1 s, which is 7201 seconds.
                    int timeTillFirstSeconds = (int)(new DateTime(tomorrow.Year, tomorrow.Month, tomorrow.Day, 0, 0, 1) - now).TotalSeconds;
                    // Random.Next excludes its upper bound. With 7201 this picks from 7202 to
                    // 91800 seconds, so the first run falls between just after the next midnight
                    // and 23.5 hours later.
                    double transmissionInXSeconds = new Random().Next(timeTillFirstSeconds + 1, timeTillFirstSeconds + 84600);  //*Random time in seconds until next transmission is about to happen
                    timeToNextTransmission = TimeSpan.FromSeconds(transmissionInXSeconds);

                    //*Setup a timer to do transmissions every day at a random time
                    transmissionTimer = new Timer(transmissionTimer_Elapsed, null, Convert.ToInt64(timeToNextTransmission.TotalMilliseconds, CultureInfo.InvariantCulture), (long)TimeSpan.FromHours(24).TotalMilliseconds);
                }
            }
            catch (Exception ex)
            {
                // Errors here are only logged, so Start still stores an instance even when no
                // timer was created.
                Logger.Error("An error has occurred while starting the telemetry reporting service: {0}.", LoggingCategory, ex.ToString());
            }
        }

        /// <summary>
        /// Starts the reporting mechanism.
        /// </summary>
        public static void Start()
        {
            lock (_lock)
            {
                if (reporterInstance != null)
                {
                    return;
                }

                reporterInstance = new TelemetryReporter();
                // The next run is estimated on the local clock as now plus the initial delay. A
                // failed constructor leaves the delay at zero, so the time shown is the current
                // time.
                Logger.Info("Timer initialized. Next transmission telemetry will occur on {0}.", LoggingCategory, DateTime.Now.AddMilliseconds(reporterInstance.timeToNextTransmission.TotalMilliseconds).ToString("HH:mm:ss dd-MM-yyyy", CultureInfo.CurrentCulture));
            }
        }

        /// <summary>
        /// Stops the telemetry reporting mechanism.
        /// </summary>
        public static void Stop()
        {
            lock (_lock)
            {
                if (reporterInstance != null)
                {
                    try
                    {
                        // Any exception here, including one raised because the constructor never
                        // set the timer, is caught and logged below rather than passed to the
                        // caller.
                        reporterInstance.transmissionTimer.Dispose();
                        Logger.Info("Timer stopped.", LoggingCategory);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("An error has occurred while switching off the telemetry reporting service: {0}. ", LoggingCategory, ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Callback for transmission timer elapsed event
        /// </summary>
        private void transmissionTimer_Elapsed(object data)
        {
            // The callback runs on a thread-pool thread. It catches everything, because an
            // unhandled exception there would end the process.
            try
            {
                Logger.Info("Telemetry timer elapsed.", LoggingCategory);
                CollateAndTransmit();
                // Once CollateAndTransmit has run with submission enabled, the delay is 24 hours,
                // so this shows now plus one day. When submission is disabled, the initial delay
                // is still shown.
                Logger.Info("Next telemetry report transmission will occur on {0}.", LoggingCategory, DateTime.Now.AddMilliseconds(timeToNextTransmission.TotalMilliseconds).ToString("HH:mm:ss dd-MM-yyyy", CultureInfo.CurrentCulture));
            }
            catch (Exception ex)
            {
                Logger.Error("An error occurred while collating and transmitting the telemetry report: {0}.", LoggingCategory, ex.ToString());
            }
        }

        /// <summary>
        /// Collates telemetry log into XDocument and transmits them to the global call home server.
        /// </summary>
        public void CollateAndTransmit()
        {
            if (TelemetrySettings.IsTelemetryReportSubmissionEnabled)
            {
                //*Make sure the timespan is 24 hrs (only reason why this is done dynamically is for dev/testing purposes)
                if (timeToNextTransmission.TotalHours != 24)
                    timeToNextTransmission = TimeSpan.FromHours(24);

                int attempts = TelemetrySettings.TelemetryReportResubmissionAttempts;
                double timeBetweenRetries = TelemetrySettings.TelemetryReportSubmissionTimeSpanInSeconds;
                // Warns when the full retry schedule cannot fit in one 24-hour cycle. For example,
                // 10 attempts at 3600 seconds each need 36000 seconds, which fits in 86400, so no
                // warning is given.
                if ((timeBetweenRetries * attempts) > timeToNextTransmission.TotalSeconds)
                {
                    Logger.Warn("Total retry times combined with time span between retries will conflict with the transmission of the next report. Not all retries will be executed!", LoggingCategory);
                }

                try
                {
                    Logger.Info("Initializing report collation process.", LoggingCategory);

                    //*Attempt to collate information into an XML document
                    TelemetryReportConstructor constructor = new TelemetryReportConstructor(TelemetrySettings.TelemetryLogsDirectory);
                    // A SEPTelemetryException from building the report goes to the outer catch.
                    // Other exception types escape to the timer callback.
                    XDocument report = constructor.GenerateReport();

                    int attemptCount = 0;//*Used for retrying
                    // A configured attempt count of zero or less skips transmission entirely. With
                    // zero, the warning about used-up attempts below is still logged.
                    while (attemptCount < attempts)
                    {
                        try
                        {
                            Logger.Info("Report collated. Preparing for transmission. Attempt {0} of {1}.", LoggingCategory, (attemptCount + 1).ToString(), attempts.ToString());

                            //*Apply encryption to the payload
                            var reportCipher = new LANDETRO.Common.Utilities.Cryptography.RC4.RC4Engine("<report-encryption-key>").EncryptAsUtf8(report.ToString());
                            // The RC4 cipher bytes are Base64-encoded so they can be sent as text
                            // in the form-style string.
                            string base64Report = Convert.ToBase64String(reportCipher);//*Base64 cipher!

                            // The license query from GetOGUri plus the hashdata field becomes the
                            // POST body. CallHome sends it to CallHomeURL, not to this string as
                            // an address.
                            string requestAddress = string.Concat(GetOGUri(), "&hashdata=" + base64Report);

                            CallHome(requestAddress);

                            Logger.Info("Transmission success.", LoggingCategory);
                            // On success attemptCount stays below attempts, so the
                            // exhausted-attempts warning is not logged.
                            break;
                        }
                        catch (SEPTelemetryException ex)
                        {
                            //*No point in attempting again if an error such as 'invalid telemetry call home url' happens.
                            Logger.Error("An error has occurred during transmission. No further attempts will be made until the next transmission time. Error ID: {0}", LoggingCategory, ex.GetMessageEventLogID().ToString(CultureInfo.CurrentCulture));
                            // A SEPTelemetryException, such as an empty or invalid call-home URL
                            // raised by CallHome, ends the loop without using up the remaining
                            // attempts.
                            break;
                        }
                        catch (Exception ex)
                        {
                            attemptCount++;//*Try again
                            // Retries continue only while the total time spent waiting stays under
                            // the 24-hour budget. For example, with 3 attempts 600 seconds apart,
                            // each wait check passes: 600, 1200 and 1800 are all under 86400.
                            if ((attemptCount * timeBetweenRetries) < timeToNextTransmission.TotalSeconds)
                            {
                                Logger.Error("Error during transmission: {0}. Retrying in {1} Seconds.", LoggingCategory, ex.ToString(), timeBetweenRetries.ToString());
                                // This blocks the timer's thread-pool thread for the whole wait.
                                Thread.Sleep(TimeSpan.FromSeconds(timeBetweenRetries));
                            }
                            else
                            {
                                Logger.Error("Error during transmission: {0}.Another attempt will not be made since it will conflict with the next transmission time.", LoggingCategory, ex.ToString(), timeBetweenRetries.ToString());
                                break;
                            }
                        }
                    }

                    // This is true only when every allowed attempt failed with a general
                    // exception. A success, a SEPTelemetryException or an early time-budget stop
                    // below the limit leave the count lower.
                    if (attemptCount == attempts)
                    {
                        Logger.Warn("Retry attempts all used. No further attempts will be made to deliver this information.", LoggingCategory);
                    }
                }
                catch (SEPTelemetryException ex)
                {
                    // Only SEPTelemetryException is handled at this level. Both lines log the same
                    // exception text.
                    Logger.Error("An error occurred during collation and transmission. {0}.", LoggingCategory, ex.ToString());
                    Logger.Warn("Telemetry collation stopped due to error. See above for more error ({0}).", LoggingCategory, ex.ToString());
                }
            }
            else
            {
                Logger.Info("Telemetry report submission is disabled.", LoggingCategory);
            }
        }

        /// <summary>
        /// Calls home sending telemetry information by HTTP POST method.
        /// </summary>
        /// <param name="payload">Base64 encoded report including the agent type and version</param>
        protected string CallHome(string payload)
        {
            // An empty payload returns an empty string without any network call.
            if (string.IsNullOrEmpty(payload))
            {
                Logger.Warn("Payload is empty! No transmission will be made.", LoggingCategory);
                return string.Empty;
            }

            // Trailing slashes and backslashes are removed first, so a URL of just "/" becomes
            // empty and fails the next check.
            string address = TelemetrySettings.CallHomeURL.TrimEnd(new char[] { '/', '\\' });

            // This exception, and the invalid-URL one below, reach CollateAndTransmit as
            // SEPTelemetryException, which stops retrying.
            if (string.IsNullOrEmpty(address))
            {
                throw new SEPTelemetryException(TelemetryErrorType.CallHomeURLEmpty);
            }

            try 
            {
                // The Uri objects are built only to check the format. A UriFormatException becomes
                // CallHomeURLInvalid.
                Uri baseAddress = new Uri(address);
                Uri serverAddress = new Uri(baseAddress, "index.txt");
            } 
            catch (UriFormatException ex) 
            { 
                throw new SEPTelemetryException(TelemetryErrorType.CallHomeURLInvalid, ex); 
            }

            using (SEPClient<IProvisioning, SEPFormsInspector> pc = new SEPClient<IProvisioning, SEPFormsInspector>(Authentication.Forms))
            {
                // The first tenant ends the method: it either returns the status or rethrows its
                // failure. So at most one tenant's proxy settings are ever used.
                foreach (string tenant in pc.Client.GetTenantNames())
                {
                    try
                    {
                        HttpClientHandler handler = new HttpClientHandler();
                        // The proxy, or the absence of one, is set on the handler before the
                        // HttpClient is created from it.
                        SetRequestProxy(handler, tenant);//*Check if they are using a proxy and set it.

                        using (HttpClient client = new HttpClient(handler))
                        {
                            //*Add header information
                            var byteArray = Encoding.ASCII.GetBytes("<user>:<password>");
                            // Basic authentication sends the Base64 of the ASCII bytes of a
                            // "user:password" pair.
                            AuthenticationHeaderValue ah = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(byteArray));
                            client.DefaultRequestHeaders.Authorization = ah;

                            // The payload is sent as the ASCII form-urlencoded request body.
                            StringContent httpContent = new StringContent(payload, Encoding.ASCII, "application/x-www-form-urlencoded");

                            Logger.Info("Transmitting report to {0}", LoggingCategory, address);
                            // .Result blocks this thread until the response arrives. A status
                            // code outside the success range throws, so the caller retries.
                            HttpResponseMessage response = client.PostAsync(address, httpContent).Result;
                            // Logged before EnsureSuccessStatusCode, so a failing status code is
                            // recorded as well.
                            Logger.Info("Report transmission ended. Response status code is '{0}' and content header is '{1}'", LoggingCategory, response.StatusCode, response.Content.Headers.ToString()); ;
                            response.EnsureSuccessStatusCode();

                            // Returns the status code's enum name, for example "OK" for 200.
                            return response.StatusCode.ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("An error has occurred while attempting to transmit the payload using network settings available from tenant {0}:{1}.", LoggingCategory, tenant, ex.ToString());
                        // The rethrow keeps the original stack. CollateAndTransmit treats this as
                        // a general failure and retries it.
                        throw;
                    }
                }
            }

            // Reached only when GetTenantNames returns no tenants, so nothing is sent.
            return string.Empty;
        }

        /// <summary>
        /// Check if the server is using a proxy and apply settings accordingly by calling CS
        /// </summary>
        /// <param name="handler"></param>
        /// <param name="tenantName"></param>
        private static void SetRequestProxy(HttpClientHandler handler, string tenantName)
        {
            // The configuration client is disposed once the tenant's settings have been read.
            using (CsClient client = new CsClient())
            {
                var settings = client.GetSettings(tenantName).Settings;

                // Null settings, or UseProxy set to false, lead to the else branch.
                if (settings != null && settings.UseProxy)
                {
                    // Fetch proxy settings from CS
                    string userName = settings.ProxyUserName;
                    string password = settings.ProxyPassword;
                    string serverAddress = settings.ProxyServerAddress;
                    int port = settings.ProxyServerPort;

                    // Create a new proxy
                    WebProxy webProxy = new WebProxy(serverAddress, port);
                    // The proxy gets the configured user name and password as network credentials.
                    webProxy.Credentials = new NetworkCredential(userName, password);

                    handler.UseProxy = true;
                    handler.Proxy = webProxy;
                }
                else
                {
                    // Setting UseProxy to false makes the handler connect directly, without the
                    // system default proxy.
                    handler.UseProxy = false;
                    handler.Proxy = null;
                }
            }
        }

        /// <summary>
        /// Builds the fixed license query string that CollateAndTransmit puts in front of the
        /// hashdata field.
        /// </summary>
        private static string GetOGUri()
        {
            string licenseID = "<license-id>";

            string requestAddress = (@"license={0}&path=/ong/index.txt&prodcode=ONG");

            // The {0} placeholder becomes licenseID, giving "license=" followed by the ID and then
            // "&path=/ong/index.txt&prodcode=ONG".
            return String.Format(requestAddress, licenseID);
        }
    }
}
