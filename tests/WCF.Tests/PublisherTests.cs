/*
 * Checks how WCFServicePublisher reports settings problems through the error ids its host records.
 */
namespace WCF.Tests
{
    using System;
    using System.IO;
    using System.Xml.Linq;

    using LANDETRO.Common.WCF.Base;
    using Xunit;

    public class PublisherTests
    {
        [Fact]
        public void MissingSettingsFileFailsInitWithSettingsLoadFailed()
        {
            string folder = Path.Combine(Path.GetTempPath(), "wcf-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var host = new RecordingHost(folder);
                // The folder is empty, so Init fails and logs SettingsLoadFailed once and nothing
                // else.
                Assert.False(new WCFServicePublisher().Init(host));
                Assert.Equal(new[] { (int)WCFError.SettingsLoadFailed }, host.ErrorIds);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void UnknownServiceTypeIsReportedAndTheOthersArePublished()
        {
            // A Service entry whose type the test assembly does not define.
            var unknown = new XElement(
                "Service",
                new XAttribute("Assembly", typeof(EchoService).Assembly.Location),
                new XAttribute("Type", "WCF.Tests.NoSuchService"),
                new XAttribute("Contract", typeof(IEchoService).FullName),
                new XAttribute("Address", "net.tcp://127.0.0.1:1/NoSuchService"));
            // Authentication is off. The bad entry is logged only as TypeNotFound, and the echo
            // service is still published and answers a client built with defaults.
            using (var published = new PublishedServices(false, new[] { typeof(EchoService) }, unknown))
            {
                Assert.True(published.StartResult);
                Assert.Equal(new[] { (int)WCFError.TypeNotFound }, published.Host.ErrorIds);
                using (var client = new WCFClient<IEchoService, LANDETRO.SEP.WCF.Client.SEPFormsInspector>())
                {
                    Assert.Equal("still here", client.Client.Echo("still here"));
                }
            }
        }
    }
}
