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
                return new CustomBinding(tcp.CreateBindingElements().Where(e => !(e is TransactionFlowBindingElement))
                    .Select(e => MonoRuntime.IsRunning && e is MessageEncodingBindingElement ? new SessionlessEncoding((MessageEncodingBindingElement)e) : e).ToArray());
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

        /// <summary>
        /// Mono's net.tcp transport writes the messages of all the channels of a factory or listener through one
        /// session encoder, setting the writing channel's dictionary session on it without a lock: messages
        /// written at once on two channels take each other's session strings, and their receiver fails with
        /// "XmlDictionaryString ID … not defined in the XmlBinaryReaderSession". Under Mono the transport gets the
        /// binary encoder without a session instead: each message carries its own strings.
        /// </summary>
        private class SessionlessEncoding : MessageEncodingBindingElement
        {
            private readonly MessageEncodingBindingElement inner;

            public SessionlessEncoding(MessageEncodingBindingElement inner)
            {
                this.inner = inner;
            }

            public override MessageVersion MessageVersion
            {
                get { return inner.MessageVersion; }
                set { inner.MessageVersion = value; }
            }

            public override BindingElement Clone()
            {
                return new SessionlessEncoding(inner);
            }

            public override T GetProperty<T>(BindingContext context)
            {
                return inner.GetProperty<T>(context);
            }

            public override MessageEncoderFactory CreateMessageEncoderFactory()
            {
                return new Factory(inner.CreateMessageEncoderFactory());
            }

            private class Factory : MessageEncoderFactory
            {
                private readonly MessageEncoderFactory inner;

                public Factory(MessageEncoderFactory inner)
                {
                    this.inner = inner;
                }

                public override MessageEncoder Encoder
                {
                    get { return inner.Encoder; }
                }

                public override MessageVersion MessageVersion
                {
                    get { return inner.MessageVersion; }
                }

                public override MessageEncoder CreateSessionEncoder()
                {
                    return inner.Encoder;
                }
            }
        }
    }
}
