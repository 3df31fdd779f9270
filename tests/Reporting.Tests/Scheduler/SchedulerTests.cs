using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.Reporting;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.EndPointControl;
using ML.Svc;
using Xunit;

namespace Reporting.Tests
{
    /// <summary>
    /// The report scheduler plug-in (004) on its run: it reads the saved schedules from the reporting
    /// service, asks the job engine for the reports that are due, and writes the next run back. The
    /// services stand on 127.0.0.1, published by the host's WCF publisher.
    /// </summary>
    public class SchedulerTests
    {
        public const string Tenant = "SchedulerTenant";

        private class Host : IServiceHost
        {
            public Host(string configDir)
            {
                ConfigDir = configDir;
            }

            public string ConfigDir { get; }

            public void LogEvent(string message, int eventId)
            {
            }

            public void LogWarning(string message, int eventId)
            {
            }

            public void LogError(string message, int eventId)
            {
            }

            public void LogException(IServicePlugin plugin, Exception exception)
            {
            }

            public void LogException(string pluginName, Exception exception)
            {
            }

            public string GetConfigDir()
            {
                return ConfigDir;
            }
        }

        [Fact]
        public void A_due_schedule_is_asked_of_the_job_engine_and_moved_to_its_next_run()
        {
            var filter = new EncryptionAlertsByDeviceFilter { DeviceHostNames = new HashSet<string> { "pc1" }, FromDate = new DateTime(2024, 1, 1), ToDate = new DateTime(2024, 1, 31), ReportOriginatorGuid = "user" };
            var config = new ReportConfigData("Weekly", "d", "user", (int)ReportType.EncryptionAlertsByDevice, ReportDocumentType.Pdf,
                ReportAccessType.Private, new[] { "user" }, new string[0], filter, false, false, false) { TenantName = Tenant };
            DateTime due = DateTime.Now.AddMinutes(-5);
            var schedule = new ScheduledReportConfigData(config, ReportOccurrence.Weekly, due, ScheduledReportConfigData.NeverDateTime,
                new HashSet<DailyScheduleData> { new DailyScheduleData(due.DayOfWeek, due) });
            var notDue = new ScheduledReportConfigData(new ReportConfigData(config), ReportOccurrence.Weekly, DateTime.Now.AddDays(1), ScheduledReportConfigData.NeverDateTime);
            notDue.ReportConfiguration.TenantName = Tenant;
            lock (SchedulerReportingService.Schedules)
            {
                SchedulerReportingService.Schedules.Add(schedule);
                SchedulerReportingService.Schedules.Add(notDue);
            }

            string folder = Path.Combine(Path.GetTempPath(), "reporting-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var publisher = new WCFServicePublisher();
            var scheduler = new ReportingScheduler();
            try
            {
                Publish(folder, typeof(SchedulerReportingService), typeof(SchedulerJobEngine), typeof(SchedulerProvisioning));
                var host = new Host(folder);
                Assert.True(publisher.Init(host) && publisher.Start());

                Assert.True(scheduler.Init(host));
                Assert.True(scheduler.Start());
                var watch = Stopwatch.StartNew();
                while (watch.Elapsed < TimeSpan.FromSeconds(30) && Count(SchedulerReportingService.Updates) == 0)
                {
                    Thread.Sleep(100);
                }
            }
            finally
            {
                scheduler.Stop();
                publisher.Stop();
                Directory.Delete(folder, true);
            }

            var request = SchedulerJobEngine.Requests.Single();
            Assert.Equal(Tenant, request.Item1);
            Assert.Equal(config.Guid, request.Item2.Guid);
            var update = SchedulerReportingService.Updates.Single();
            Assert.Equal(config.Guid, update.ReportConfiguration.Guid);
            Assert.Equal(due, update.LastGenerationTime);
            Assert.Equal(due.Date.AddDays(7) + due.TimeOfDay, update.NextGenerationTime);
        }

        private static int Count<T>(List<T> list)
        {
            lock (list)
            {
                return list.Count;
            }
        }

        private static void Publish(string folder, params Type[] services)
        {
            // The endpoints authenticate as the host publishes them, so the scheduler's system account is
            // known to the reporting service.
            var root = new XElement("WCFServices", new XElement("Authentication",
                new XAttribute("ApplicationName", "ReportingTests"),
                new XAttribute("Manager", "LANDETRO.SEP.WCF.SEPFormsAuthenticationManager, LANDETRO.SEP.WCF"),
                new XAttribute("Authorization", "LANDETRO.SEP.WCF.SEPAuthorization, LANDETRO.SEP.WCF")));
            var clients = new XElement("WCFClientSettings");
            foreach (Type service in services)
            {
                Type contract = service.GetInterfaces().First(i => i.Namespace.StartsWith("LANDETRO.SEP.Core", StringComparison.Ordinal) || i.Namespace.StartsWith("LANDETRO.SEP.Provisioning", StringComparison.Ordinal));
                string address = string.Format("net.tcp://127.0.0.1:{0}/{1}", FreePort(), service.Name);
                root.Add(new XElement("Service",
                    new XAttribute("Assembly", service.Assembly.Location),
                    new XAttribute("Type", service.FullName),
                    new XAttribute("Contract", contract.FullName),
                    new XAttribute("Address", address)));
                clients.Add(new XElement("Endpoint", new XAttribute("Contract", contract.FullName), new XAttribute("Address", address)));
            }

            new XDocument(root).Save(Path.Combine(folder, WCFServicePublisher.SettingsFileName));
            new XDocument(clients).Save(Path.Combine(folder, WCFEnvironment.ClientSettingsFileName));
            WCFEnvironment.ClientSettingsPath = folder;
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
