/*
 * Finds a service contract's endpoint by matching its full type name to the Contract attribute of
 * an Endpoint element in the client settings file, and throws a WCFException when the file is
 * missing, fails to load or gives no address.
 */
namespace LANDETRO.Common.WCF.Base
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Reads the client settings file (WCFEnvironment.ClientSettingsFileName in
    /// WCFEnvironment.ClientSettingsPath): one Endpoint element a service contract,
    /// <code>&lt;Endpoint Contract="Namespace.IContract" Address="net.tcp://127.0.0.1:port/Name" Binding="NetTcp" /&gt;</code>
    /// </summary>
    internal static class WCFClientSettings
    {
        public static void GetEndpoint(Type contract, out string address, out string binding)
        {
            string file = Path.Combine(WCFEnvironment.ClientSettingsPath, WCFEnvironment.ClientSettingsFileName);
            if (!File.Exists(file))
            {
                throw new WCFException(WCFError.WCFClientSettingsFileNotFound, file);
            }

            XElement endpoint;
            try
            {
                // The first Endpoint whose Contract matches wins, so any later duplicates are
                // ignored. Any load or parse error, including a document without a root, is
                // wrapped as SettingsLoadFailed.
                endpoint = XDocument.Load(file).Root.Elements("Endpoint")
                    .FirstOrDefault(e => (string)e.Attribute("Contract") == contract.FullName);
            }
            catch (Exception ex)
            {
                throw new WCFException(WCFError.SettingsLoadFailed, file, ex);
            }

            // An Endpoint element that is present but has an empty or absent Address counts as not
            // found.
            if (endpoint == null || string.IsNullOrEmpty((string)endpoint.Attribute("Address")))
            {
                throw new WCFException(WCFError.EndPointReferenceNotFound, contract.FullName);
            }

            address = (string)endpoint.Attribute("Address");
            // Binding is not checked and comes back null when the attribute is absent.
            binding = (string)endpoint.Attribute("Binding");
        }
    }
}
