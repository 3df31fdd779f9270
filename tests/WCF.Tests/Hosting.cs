namespace WCF.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    using LANDETRO.Common.WCF.Base;
    using global::Tests.Shared;

    /// <summary>
    /// The plug-in host as the publisher sees it: a settings folder, and the error ids it logs.
    /// </summary>
    internal class RecordingHost : QuietHost
    {
        public RecordingHost(string configDir)
            : base(configDir)
        {
        }

        public List<int> ErrorIds { get; } = new List<int>();

        public override void LogError(string message, int eventId)
        {
            ErrorIds.Add(eventId);
        }
    }

    /// <summary>
    /// A settings folder with the services and client settings files, each service on a free port of
    /// 127.0.0.1, and the publisher started on it.
    /// </summary>
    internal sealed class PublishedServices : IDisposable
    {
        public PublishedServices(bool authentication, params Type[] services)
            : this(authentication, services, null)
        {
        }

        public PublishedServices(bool authentication, Type[] services, XElement extraService)
        {
            Folder = Path.Combine(Path.GetTempPath(), "wcf-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            ServiceSettings.Write(Folder, authentication ? ServiceSettings.Authentication("Tests") : null,
                services.Select(service => Tuple.Create(service, service.GetInterfaces().First(i => i.Assembly == service.Assembly))), null, extraService);
            Host = new RecordingHost(Folder);
            Publisher = new WCFServicePublisher();
            InitResult = Publisher.Init(Host);
            StartResult = InitResult && Publisher.Start();
        }

        public string Folder { get; }

        public RecordingHost Host { get; }

        public WCFServicePublisher Publisher { get; }

        public bool InitResult { get; }

        public bool StartResult { get; }

        public void Dispose()
        {
            Publisher.Stop();
            Directory.Delete(Folder, true);
        }
    }
}
