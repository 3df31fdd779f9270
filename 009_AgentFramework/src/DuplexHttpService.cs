/*
 * Lets a caller send a request message to one connected client through an ICommunicationServer and
 * await the matching reply. SendRequestAsync stores a ResponseEntry under the message id in a
 * dictionary guarded by responsesLock, sends the message, then polls every 100 ms until the entry
 * is marked done. The server callbacks OnClientResponse and OnClientDisconnected set that flag,
 * either with the reply or as canceled. The Call overloads build the request from the class's
 * ServiceId and CommunicationId attributes plus a method id, and decode the reply. The constructor
 * subscribes to the server events and Dispose unsubscribes them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.Threading;

namespace AgentFramework
{
    /// <summary>
    /// Meeting point between one waiting sender and the server callbacks; the callbacks write these
    /// fields under responsesLock, while the sender's polling loop reads done without the lock.
    /// </summary>
    internal class ResponseEntry
    {
        public Guid clientId;
        public HttpComm.Message response;
        public bool canceled;
        public bool done;
    }
    public class DuplexHttpService : IDisposable
    {
        private ClientRequestEvent clientRequestHandler;
        Log log = new Log("DuplexHttpService");
        #region Data Members
        protected bool disposed = false;
        protected ICommunicationServer server = null;                
        /// <summary>
        /// Pending requests keyed by message id, from just before sending until the sender collects
        /// or abandons its result; a second request with the same id replaces the first entry.
        /// </summary>
        private Dictionary<int, ResponseEntry> responses = new Dictionary<int, ResponseEntry>();
        private object responsesLock = new object();
        #endregion

        #region Properties
        public ICommunicationServer Server
        {
            get { return server; }
        }

        /// <summary>
        /// Client that the Call overloads without a destination parameter send to.
        /// </summary>
        public Guid Destination
        {
            set;
            get;
        }
        #endregion

        /// <summary>
        /// Subscribes straight away so that replies and disconnects for requests sent through this
        /// instance are matched to their pending entries; server must not be null.
        /// </summary>
        public DuplexHttpService(ICommunicationServer server)
        {
            this.server = server;
            this.server.onClientResponse += OnClientResponse;
            this.server.onClientDisconnected += OnClientDisconnected;
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose method to cleanup all sub-classes
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose call does nothing, so the handlers are removed only once.
            if (disposed) return;
            if (disposing)
            {
                server.onClientResponse -= OnClientResponse;
                server.onClientDisconnected -= OnClientDisconnected;
                RemoveClientRequestHandler();
            }
            this.disposed = true;
        }
        #endregion

        #region Communication service private methods
        #region Properties
        /// <summary>
        /// Write-only: the previous handler from this instance is unhooked before the new one is
        /// added, so at most one handler from this instance is attached to the server at a time.
        /// </summary>
        public ClientRequestEvent onClientRequest
        {
            set
            {
                RemoveClientRequestHandler();
                clientRequestHandler = value;
                server.onClientRequest += clientRequestHandler;
            }
        }
        #endregion

        #region Private Methods

        private void RemoveClientRequestHandler()
        {
            if (clientRequestHandler != null)
            {
                server.onClientRequest -= clientRequestHandler;
            }
        }

        /// <summary>
        /// Looks up the ServiceId attribute on the runtime type, including inherited ones, and
        /// throws if it is absent; the value becomes the high 16 bits of the request type.
        /// </summary>
        protected ushort GetServiceId()
        {
            ServiceId[] serviceIds = (ServiceId[])GetType().GetCustomAttributes(typeof(ServiceId), true);
            if (serviceIds.Length == 0)
            {
                throw new Exception("ServiceId attribute was not defined for this class!");
            }

            return serviceIds[0].Id;
        }

        /// <summary>
        /// Same lookup for CommunicationId; the value is carried in the request message's tag.
        /// </summary>
        protected byte GetCommunicationId()
        {
            CommunicationId[] communicationIds = (CommunicationId[])GetType().GetCustomAttributes(typeof(CommunicationId), true);
            if (communicationIds.Length == 0)
            {
                throw new Exception("CommunicationId attribute was not defined for this class!");
            }

            return communicationIds[0].Id;
        }
        #endregion
        #endregion
        #region Duplex http internal communication private methods

        /// <summary>
        /// Returns the client's reply. Throws ClientNotFoundException if the server cannot reach
        /// the destination, OperationCanceledException if ct is canceled or the client disconnects
        /// first, and AgentException when the reply is an exception message.
        /// </summary>
        public async Task<HttpComm.Message> SendRequestAsync(Guid destination, HttpComm.Message request, CancellationToken ct) {
            var id = request.id;
            log.Info("Send request with id={0} to {1} async", id, destination);
            // The entry is registered before sending, so a reply that arrives before the polling
            // loop starts still finds it.
            ResponseEntry entry = new ResponseEntry() { clientId = destination, response = null };
            lock (responsesLock)
            {
                responses[id] = entry;
            }
            try
            {
                server.SendRequest(request, destination);

                // A reply is noticed up to about 100 ms after the callback marks the entry done.
                while (!entry.done)
                {
                    await Task.Delay(100, ct);
                }
            }
            catch (ClientNotFoundException)
            {
                log.Error("SendRequestAsync: no client with Id {0} is available to receive the request.", destination.ToString());
                lock (responsesLock)
                {
                    responses.Remove(id);
                }
                throw;
            }
            catch (TaskCanceledException)
            {
                // Task.Delay throws TaskCanceledException when ct is canceled; the entry is
                // removed so it does not stay in the table, and the caller sees
                // OperationCanceledException.
                lock (responsesLock)
                {
                    responses.Remove(id);
                }
                throw new OperationCanceledException(ct);
            }
            HttpComm.Message response;
            lock (responsesLock)
            {
                ResponseEntry found = responses[id];
                // Set by OnClientDisconnected when the destination dropped before replying.
                if (found.canceled)
                {
                    responses.Remove(id);
                    throw new OperationCanceledException(ct);
                }
                response = found.response;
                responses.Remove(id);
            }
            log.Info("Received response with id={0} from client {1}", response.id, destination);
            // Exact equality: a flags value that combines the exception bit with another bit is
            // returned as a normal response. The payload is a protobuf ErrorInformation, as built
            // by MessageHelper.CreateExceptionMessage.
            if (response.flags == (int)MessageFlags.ExceptionMessageFlag)
            {
                log.Info("An exception response was received from client. Throw it.");
                HttpComm.ErrorInformation exceptionInfo = ProtoBufDataSerializer.Deserialize<HttpComm.ErrorInformation>(response.data);
                throw new AgentException(exceptionInfo.errorCode, exceptionInfo.systemErrorCode);
            }

            return response;
        }

        /// <summary>
        /// Calls service method by sending request message and wait for response
        /// </summary>
        protected async Task Call<T>(ushort methodId, T parameters, CancellationToken ct)
        {
            // Sends to the Destination property.
            await Call(Destination, methodId, parameters, ct);
            ct.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// Calls service method by sending request message and wait for response
        /// </summary>
        protected virtual async Task Call<T>(Guid destination, ushort methodId, T parameters, CancellationToken ct)
        {
            // The request id from ServiceRequest is the key for the pending entry; the reply's
            // data is discarded.
            HttpComm.Message request = ServiceRequest.Create<T>(GetCommunicationId(), GetServiceId(), methodId, parameters);
            await SendRequestAsync(destination, request, ct);
            ct.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// Calls service method by sending request message and wait for response
        /// </summary>
        protected async Task<R> Call<R, T>(ushort methodId, T parameters, CancellationToken ct)
        {
            R result = await Call<R, T>(Destination, methodId, parameters, ct);
            ct.ThrowIfCancellationRequested();
            return result;
        }

        /// <summary>
        /// Calls service method by sending request message and wait for response
        /// </summary>
        protected virtual async Task<R> Call<R, T>(Guid destination, ushort methodId, T parameters, CancellationToken ct)
        {
            HttpComm.Message request = ServiceRequest.Create<T>(GetCommunicationId(), GetServiceId(), methodId, parameters);
            HttpComm.Message response = await SendRequestAsync(destination, request, ct);
            ct.ThrowIfCancellationRequested();
            // The reply payload is decoded as R with protobuf.
            return ProtoBufDataSerializer.Deserialize<R>(response.data);
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Returns true when the reply matched a pending request and false for an unknown id, for
        /// example one already removed after cancellation.
        /// </summary>
        private bool OnClientResponse(HttpComm.Message response)
        {
            lock (responsesLock)
            {
                if (!responses.ContainsKey(response.id))
                {
                    return false;
                }
                ResponseEntry entry = responses[response.id];
                entry.response = response;
                entry.done = true;
                return true;
            }
        }

        /// <summary>
        /// Entries are not removed here; each one for this client is marked canceled and done, so
        /// its waiting SendRequestAsync wakes up and removes it. Entries for other clients are left
        /// alone.
        /// </summary>
        private void OnClientDisconnected(Guid clientId)
        {
            lock (responsesLock)
            {
                var canceledResponses = responses.Where(re => re.Value.clientId.Equals(clientId));
                foreach (var cr in canceledResponses)
                {
                    var entry = cr.Value;
                    entry.canceled = true;
                    entry.done = true;
                }
            }
        }

        #endregion
    }
}
