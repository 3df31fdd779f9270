namespace TroubleShooter.Core
{
    using System.IO;
    using System.Threading;
    using System.Xml.Serialization;
    using Microsoft.Win32;

    /// <summary>
    /// Writes a key of HKEY_LOCAL_MACHINE with its sub-keys and values into a text file.
    /// </summary>
    public class RegistryExport : TroubleshootingTask
    {
        [XmlAttribute]
        public string Key { get; set; }

        [XmlAttribute]
        public string Output { get; set; }

        internal override void Run(ProductModel model, string targetPath, CancellationToken ct)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Key))
            {
                if (key == null)
                {
                    throw new IOException("Registry key not found: " + Key);
                }
                using (var writer = new StreamWriter(Path.Combine(targetPath, Output)))
                {
                    Write(key, writer, ct);
                }
            }
        }

        private static void Write(RegistryKey key, StreamWriter writer, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            writer.WriteLine("[{0}]", key.Name);
            foreach (string name in key.GetValueNames())
            {
                writer.WriteLine("\"{0}\"={1}", name, key.GetValue(name));
            }
            writer.WriteLine();
            foreach (string name in key.GetSubKeyNames())
            {
                using (RegistryKey sub = key.OpenSubKey(name))
                {
                    Write(sub, writer, ct);
                }
            }
        }
    }
}
