/*
 * Contract for the transport that DuplexHttpService drives. SendRequest pushes a message to a
 * client by id, and the four events report connections, disconnections, incoming requests and
 * responses.
 */
using System;
using System.Collections.Generic;

namespace AgentFramework
{   
    public interface ICommunicationServer : IDisposable
    {        
        List<String> ServerUrls
        {
            get;
        }

        String User
        {
            get;
        }

        String Password
        {
            get;
        }

        ClientsManager ClientsManager
        {
            get;
        }

        Int32 ArchiveOverSize
        {
            get;
            set;
        }

        event ClientConnectedEvent onClientConnected;

        event ClientDisconnectedEvent onClientDisconnected;

        event ClientRequestEvent onClientRequest;

        event ClientResponseEvent onClientResponse;

        void Open();

        void Close();

        void RemoveConnectedClient(Guid clientId);
        
        /// <summary>
        /// DuplexHttpService catches ClientNotFoundException from this call, logs it, and passes it
        /// on to its caller.
        /// </summary>
        void SendRequest(HttpComm.Message request, Guid clientId);

        HttpComm.Message NotifyClientRequestReceived(HttpComm.Message request);
    }
}
