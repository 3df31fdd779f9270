namespace LANDETRO.Common.WCF.Base
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    /// <summary>
    /// The bindings the services are published on, by the name the settings files give:
    /// NetTcp (the default; carries sessions and callbacks) or BasicHttp (request/reply only).
    /// Both ends build the binding here, so they always match.
    /// </summary>
    internal static class WCFBindings
    {
        private const int MaxMessageSize = int.MaxValue;

        public static Binding Create(string name)
        {
            if (string.IsNullOrEmpty(name) || string.Equals(name, "NetTcp", StringComparison.OrdinalIgnoreCase))
            {
                var tcp = new NetTcpBinding(SecurityMode.None);
                tcp.MaxReceivedMessageSize = MaxMessageSize;
                tcp.MaxBufferSize = MaxMessageSize;
                tcp.ReaderQuotas.MaxArrayLength = MaxMessageSize;
                tcp.ReaderQuotas.MaxStringContentLength = MaxMessageSize;
                tcp.ReaderQuotas.MaxDepth = 128;
                return tcp;
            }

            if (string.Equals(name, "BasicHttp", StringComparison.OrdinalIgnoreCase))
            {
                var http = new BasicHttpBinding(BasicHttpSecurityMode.None);
                http.MaxReceivedMessageSize = MaxMessageSize;
                http.MaxBufferSize = MaxMessageSize;
                http.ReaderQuotas.MaxArrayLength = MaxMessageSize;
                http.ReaderQuotas.MaxStringContentLength = MaxMessageSize;
                return http;
            }

            throw new NotSupportedException("Unknown binding " + name);
        }
    }
}
