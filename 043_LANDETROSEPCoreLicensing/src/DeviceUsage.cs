using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.Licensing.Base;

// ReSharper disable CheckNamespace
namespace LANDETRO.SEP.Core.Licensing
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Device counts per tenant, service and host type: the current count, recorded by the usage
    /// scan, and the last count the licensing server accepted, kept in DeviceUsage.xml in
    /// Config.DataFolder so a restart does not report unchanged counts again.
    /// </summary>
    [DataContract(Name = "DeviceUsage", Namespace = Config.XMLNamespace)]
    internal class DeviceUsage : IDisposable
    {
        internal const string fileName = "DeviceUsage.xml";

        [DataMember(Name = "LastUsage")]
        private Dictionary<string, int> lastUsage;

        private Dictionary<string, int> currentUsage;

        private object lck;

        private DeviceUsage()
        {
            lastUsage = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        }

        private object Lock
        {
            get
            {
                lock (this)
                {
                    if (lck == null)
                    {
                        lck = new object();
                        currentUsage = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                    }
                }
                return lck;
            }
        }

        private static string Key(string tenantName, ServiceCode code, HostType hostType)
        {
            return string.Join("|", tenantName, code, hostType);
        }

        internal void SetCurrentUsage(string tenantName, ServiceCode code, HostType hostType, int count)
        {
            lock (Lock)
            {
                currentUsage[Key(tenantName, code, hostType)] = count;
            }
        }

        /// <summary>
        /// The current count when it differs from the last one the server accepted (or none was
        /// accepted yet); -1 when it is unchanged or was never recorded.
        /// </summary>
        internal int GetCurrentIfChanged(string tenantName, ServiceCode code, HostType hostType)
        {
            lock (Lock)
            {
                string key = Key(tenantName, code, hostType);
                int current, last;
                if (!currentUsage.TryGetValue(key, out current))
                    return -1;
                if (lastUsage.TryGetValue(key, out last) && last == current)
                    return -1;
                return current;
            }
        }

        /// <summary>
        /// Records the count the server accepted and saves the file.
        /// </summary>
        internal void SaveLastUsage(string tenantName, ServiceCode code, HostType hostType, int count)
        {
            lock (Lock)
            {
                lastUsage[Key(tenantName, code, hostType)] = count;
                Save();
            }
        }

        /// <summary>
        /// Reads the file; a missing or unreadable file gives no accepted counts.
        /// </summary>
        internal static DeviceUsage Load()
        {
            string filePath = Path.Combine(Config.DataFolder, fileName);
            if (File.Exists(filePath))
            {
                try
                {
                    using (XmlReader reader = XmlReader.Create(filePath))
                    {
                        var usage = (DeviceUsage)new DataContractSerializer(typeof(DeviceUsage)).ReadObject(reader);
                        if (usage.lastUsage == null)
                            usage.lastUsage = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                        else
                            usage.lastUsage = new Dictionary<string, int>(usage.lastUsage, StringComparer.OrdinalIgnoreCase);
                        return usage;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Failed to read {0}: {1}", Config.TraceCategory, fileName, ex.Message);
                }
            }
            return new DeviceUsage();
        }

        private void Save()
        {
            string filePath = Path.Combine(Config.DataFolder, fileName);
            try
            {
                using (XmlWriter writer = XmlWriter.Create(filePath, new XmlWriterSettings { Indent = true }))
                {
                    new DataContractSerializer(typeof(DeviceUsage)).WriteObject(writer, this);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to save {0}: {1}", Config.TraceCategory, fileName, ex.Message);
            }
        }

        public void Dispose()
        {
            lock (Lock)
            {
                Save();
            }
        }
    }
}
