namespace LANDETRO.Common.WCF.Base
{
    using System;
    using System.Linq;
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

                // Mono's NetTcpBinding always adds a transaction-flow element whose channel factory
                // and listener open a TransactionScope they never dispose: the thread that opens a
                // client or a host keeps an ambient transaction, and the database work done on it
                // later enlists there and is never committed. No service flows transactions.
                return new CustomBinding(tcp.CreateBindingElements().Where(e => !(e is TransactionFlowBindingElement)).ToArray());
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
