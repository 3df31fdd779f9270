/*
 * Hosts an HTTP long-polling endpoint through which remote clients, identified by Guid, exchange
 * protobuf messages with this process. Open starts an HttpListener with 100 self-restarting accept
 * loops plus the ClientsManager sweep. Each incoming context goes through ProcessRequest, which
 * authenticates and then routes by URL to polling, client-request or download handling.
 * SendRequest queues a message for a client and signals that client's wait event, and
 * ProcessPollingRequest hands the queued message to the client's pending poll, or returns an empty
 * message after 20 seconds. Replies come back on later polls and go to onClientResponse handlers,
 * while requests the client starts go to onClientRequest handlers.
 */
namespace AgentFramework
{
        using System;
        using System.Collections.Generic;
        using System.IO;
        using System.Net;
        using System.Runtime.Serialization;
        using System.Text;
        using AgentFrameworkErrors;
        using HttpComm;
        using System.Threading;
        using System.Threading.Tasks;

        public class CommServerHost : ICommunicationServer, IDisposable
        {
                protected bool disposed;

                public List<string> ServerUrls { get; private set; }
                public string User { get { return this.authentication.User; } }
                public string Password { get { return this.authentication.Password; } }
                public int ArchiveOverSize { get; set; }

                /// <summary>
                /// Created with the same polling timeout as the host, so idle clients expire after
                /// 40 seconds and the sweep runs every 10.
                /// </summary>
                public ClientsManager ClientsManager { get; private set; }

                /// <summary>
                /// Number of GetContextAsync calls kept outstanding at once; each one restarts
                /// after its request is handled.
                /// </summary>
                private const int numConcurrent = 100;
                /// <summary>
                /// Milliseconds a poll waits for queued work before answering with an empty
                /// message; the same value is passed to ClientsManager.
                /// </summary>
                private const int pollingTimeout = 20000;
                private Log log = new Log("CommServerHost");
                private ServerAuthentication authentication = new ServerAuthentication();
                private CancellationTokenSource cancellationTokenSource = null;
                private Task[] tasks = null;
                private HttpListener server = null;
                /// <summary>
                /// Messages queued by SendRequest and not yet delivered, in arrival order. The list
                /// object itself is the lock for every access.
                /// </summary>
                private List<AddressedRequest> requests = new List<AddressedRequest>();
                private Dictionary<int, HttpComm.Message> responses = new Dictionary<int, HttpComm.Message>();
                /// <summary>
                /// Flags a client after 30 consecutive requests, each within one second of the one
                /// before.
                /// </summary>
                private FloodProtection floodProtection = new FloodProtection(30, TimeSpan.FromSeconds(1));

                public CommServerHost(List<string> serverUrls)
                {
                        // Responses whose serialized body is larger than this many bytes are
                        // gzip-compressed.
                        ArchiveOverSize = 1024;
                        this.ServerUrls = serverUrls;
                        this.ClientsManager = new ClientsManager(pollingTimeout);
                }

                public CommServerHost(List<string> serverUrls, string user, string password)
                {
                        ArchiveOverSize = 1024;
                        this.ServerUrls = serverUrls;
                        this.authentication.User = user;
                        this.authentication.Password = password;
                        this.ClientsManager = new ClientsManager(pollingTimeout);
                }

                public void Dispose()
                {
                        this.Dispose(true);
                        GC.SuppressFinalize(this);
                }

                protected virtual void Dispose(bool disposing)
                {
                        if (!this.disposed)
                        {
                                if (disposing)
                                {
                                        // Close runs only while the listener is still listening,
                                        // so disposing an already closed host skips it.
                                        if (this.server != null && this.server.IsListening)
                                        {
                                                this.Close();
                                        }

                                        if (this.cancellationTokenSource != null)
                                        {
                                                this.cancellationTokenSource.Dispose();
                                        }
                                }

                                this.disposed = true;
                        }
                }

                // Event raised when new client registered.
                public event ClientConnectedEvent onClientConnected
                {
                        // Forwarded to ClientsManager. While no handler is attached, AddClient
                        // fails and every poll is answered with 503.
                        add { this.ClientsManager.ClientConnected += value; }
                        remove { this.ClientsManager.ClientConnected -= value; }
                }

                // Event raised when client (that has been already registered) has not been polling for the long period of time.
                public event ClientDisconnectedEvent onClientDisconnected
                {
                        add { this.ClientsManager.ClientDisconnected += value; }
                        remove { this.ClientsManager.ClientDisconnected -= value; }
                }

                // Event raised when receive request (add subscribed to this event for at least one event handler).
                public event ClientRequestEvent onClientRequest;

                // Event raised when receive response from the client.
                public event ClientResponseEvent onClientResponse;

                // Event raised when stream for downloading is retrieved.
                public event SourceStreamEvent onStreamDownload;

                public void Open()
                {
                        log.Info("Open RequestServiceHost");
                        CreateServerHost();

                        tasks = new Task[numConcurrent];
                        cancellationTokenSource = new CancellationTokenSource();
                        // The listener must be started before the accept loops begin, because each
                        // loop calls GetContextAsync on it right away.
                        server.Start();
                        for (int i = 0; i < tasks.Length; ++i)
                        {
                                Start(tasks, i, cancellationTokenSource.Token, this);
                        }
                        this.ClientsManager.Start();

                }

                public void Close()
                {
                        log.Info("Close RequestServiceHost");

                        // Stops the sweep thread first, then cancels the token so no accept loop
                        // schedules another round, then stops and closes the listener.
                        this.ClientsManager.Stop();
                        cancellationTokenSource.Cancel();
                        server.Stop();
                        server.Close();
                }

                public void RemoveConnectedClient(Guid clientId)
                {
                        this.ClientsManager.RemoveClient(clientId);
                }

                /// <summary>
                /// Throws ClientNotFoundException when the id is not registered. Adding the message
                /// and signalling the client both happen inside the requests lock, so a poll that
                /// wakes on the signal blocks on the lock until the message is already in the list.
                /// </summary>
                public void SendRequest(HttpComm.Message request, Guid clientId)
                {
                        ConnectedClient client = this.ClientsManager.Client(clientId);
                        if (client == null)
                        {
                                log.Error("SendRequest: client with the Id={0} is not available.", clientId.ToString());
                                throw new ClientNotFoundException("There is no client with the given ID to receive the request.");
                        }

                        lock (this.requests)
                        {
                                this.requests.Add(new AddressedRequest { clientId = clientId, message = request });
                                client.NewServerRequest();
                        }
                }

                private void CreateServerHost()
                {
                        log.Info("Create CommServerHost");
                        this.server = new HttpListener();
                        foreach (string url in this.ServerUrls)
                        {
                                this.server.Prefixes.Add(url);
                        }
                        // Basic authentication is turned on only when a user name is configured;
                        // otherwise ServerAuthentication accepts every request.
                        if (!string.IsNullOrEmpty(User))
                        {
                                this.server.AuthenticationSchemes = AuthenticationSchemes.Basic;
                        }
                }

                /// <summary>
                /// Each slot waits for one context, processes it, then calls itself to wait for the
                /// next, so one slot handles its requests one after another. Both continuations
                /// take the token, so once Close cancels it, continuations that have not started do
                /// not run. tasks[i] holds only the newest chain for the slot.
                /// </summary>
                private static void Start(Task[] tasks, int i, CancellationToken token, CommServerHost obj)
                {
                        tasks[i] = obj.server.GetContextAsync().
                                ContinueWith(task => ProcessRequest(task, obj), token).
                                ContinueWith(
                                        (_) => Start(tasks, i, token, obj), token);
                }

                protected static void ProcessRequest(Task<HttpListenerContext> task, object obj)
                {
                        CommServerHost host = (CommServerHost)obj;
                        // Result waits for the accept and rethrows if it failed. This line sits
                        // outside the try block, so such a failure ends the method without a 500
                        // response.
                        HttpListenerContext ctx = task.Result;
                        try
                        {
                                if (!task.IsCompleted)
                                {
                                        return;
                                }
                                HttpListenerRequest request = ctx.Request;

                                // Authentication comes before routing, so no path is served to a
                                // request that fails it.
                                if(!host.authentication.AuthenticateRequest(ctx.User))
                                {
                                    host.log.Info("Request authentication failed.");
                                    ctx.Response.StatusCode = 401;
                                    ctx.Response.Close();
                                    return;
                                }

                                // The three routes are tested in this order and the first match
                                // wins; a URL that matches none is closed without a body.
                                if (RequestValidator.IsValid(request.RawUrl, host.ServerUrls, "ServerRequest"))
                                {
                                        host.log.Info("Received ServerRequest from {0}", request.RemoteEndPoint.Address);

                                        HttpComm.Message message = host.ParseRequest(request);
                                        // Guid's byte-array constructor needs exactly 16 bytes, so
                                        // a missing or wrongly sized clientId throws and ends in
                                        // the 500 branch below.
                                        Guid clientId = new Guid(message.clientId);

                                        // The flood check runs before registration, so a flagged
                                        // request does not refresh the client's lastRequest.
                                        if (host.floodProtection.IsClientAttacking(clientId))
                                        {
                                                host.SendFloodResponse(ctx);
                                                return;
                                        }

                                        // Registering refreshes lastRequest on every poll. Since a
                                        // poll waits at most 20 seconds, a client that keeps
                                        // polling stays inside the 40-second expiry.
                                        if (!host.ClientsManager.AddClient(clientId))
                                        {
                                                host.log.Info("Failed to register client.");
                                                ctx.Response.StatusCode = 503;
                                                ctx.Response.Close();
                                                return;
                                        }
                                        // The response is closed only after ProcessPollingRequest
                                        // returns, which may be up to the polling timeout later.
                                        host.ProcessPollingRequest(message, clientId, ctx.Response);
                                        ctx.Response.Close();

                                        host.log.Info("Responded.");
                                }
                                else if (RequestValidator.IsValid(request.RawUrl, host.ServerUrls, "ServerResponse"))
                                {
                                        host.ProcessServerResponse(ctx);
                                }
                                else if (RequestValidator.IsValid(request.RawUrl, host.ServerUrls, "ServerResponse/ServerDownload"))
                                {
                                        host.ProcessServerDownload(ctx);
                                }
                                else
                                {
                                        ctx.Response.Close();
                                }
                        }
                        catch (Exception ex)
                        {
                                host.log.Error(ex.ToString());
                                // Any exception thrown while routing or handling is logged and
                                // answered with status 500.
                                ctx.Response.StatusCode = 500;
                                ctx.Response.Close();
                        }
                }

                private void SendFloodResponse(HttpListenerContext context)
                {
                        this.log.Info("Agent flood requests detected.");
                        // Status 400 with an empty body tells the client it was flagged.
                        context.Response.StatusCode = 400;
                        context.Response.Close();
                }

                /// <summary>
                /// Handles a request the client starts: the parsed message goes through the
                /// onClientRequest handlers, and their result, or a reject message, is written
                /// back. This path does not register the client with ClientsManager.
                /// </summary>
                private void ProcessServerResponse(HttpListenerContext ctx)
                {
                        log.Info("Received ServerResponse");
                        HttpListenerRequest request = ctx.Request;
                        HttpComm.Message message = ParseRequest(request);

                        if (floodProtection.IsClientAttacking(new Guid(message.clientId)))
                        {
                                SendFloodResponse(ctx);
                                return;
                        }

                        message = NotifyClientRequestReceived(message);
                        SerializeResponse(ctx.Response, message);
                        ctx.Response.Close();

                        log.Info("Responded.");
                }

                /// <summary>
                /// With no handler, or a null stream, the reply is a successful empty body. The
                /// returned stream is rewound to its start, so it must be seekable, and it is
                /// disposed once copied.
                /// </summary>
                private void ProcessServerDownload(HttpListenerContext ctx)
                {
                        log.Info("Received ServerResponse for server download");
                        HttpListenerRequest request = ctx.Request;
                        HttpComm.Message message = ParseRequest(request);

                        if (floodProtection.IsClientAttacking(new Guid(message.clientId)))
                        {
                                SendFloodResponse(ctx);
                                return;
                        }

                        ctx.Response.ContentType = "application/octet-stream";
                        if (onStreamDownload != null)
                        {
                                using (Stream sourceStream = onStreamDownload(message))
                                {
                                        if (sourceStream != null)
                                        {
                                                sourceStream.Seek(0, SeekOrigin.Begin);
                                                sourceStream.CopyTo(ctx.Response.OutputStream);
                                        }
                                }
                        }

                        ctx.Response.Close();
                        log.Info("Responded.");
                }

                /// <summary>
                /// A body that is missing, or not typed exactly application/octet-stream, yields an
                /// empty message rather than an error. A declared zero length and any read or
                /// decode failure are logged and also yield an empty message. ContentLength64 is -1
                /// for chunked bodies, so only an explicit zero reaches the throw.
                /// </summary>
                private HttpComm.Message ParseRequest(HttpListenerRequest request)
                {
                        log.Info("ParseRequest");
                        try
                        {
                                if (!request.HasEntityBody || request.ContentType != "application/octet-stream")
                                {
                                        log.Info("Invalid request");
                                        return MessageHelper.CreateEmptyMessage();
                                }
                                if (request.ContentLength64 == 0)
                                {
                                        throw new Exception("Empty message received!");
                                }

                                using (MemoryStream mem = new MemoryStream())
                                {
                                        // Buffers the whole body so the decoder receives a
                                        // rewound, seekable stream.
                                        request.InputStream.CopyTo(mem);
                                        mem.Position = 0;
                                        // Only the exact header value gzip is treated as
                                        // compressed.
                                        bool contentEncodingIsGZip = (request.Headers["Content-Encoding"] == "gzip");
                                        return MessageHelper.MessageFromRequestData(mem, contentEncodingIsGZip);
                                }
                        }
                        catch (Exception ex)
                        {
                                log.Error(ex.ToString());
                                return MessageHelper.CreateEmptyMessage();
                        }
                }

                /// <summary>
                /// Returns false on any failure, so ProcessPollingRequest keeps an undelivered
                /// message queued.
                /// </summary>
                private bool SerializeResponse(HttpListenerResponse response, HttpComm.Message msg)
                {
                        try
                        {
                                log.Info("SerializeResponse");
                                response.ContentType = "application/octet-stream";

                                byte[] data = MessageHelper.RequestDataFromMessage(msg);
                                // The header has to be added before any body bytes are written.
                                // With the default 1024, a 1500-byte payload is compressed and a
                                // 1024-byte one is not.
                                if (data.Length > this.ArchiveOverSize)
                                {
                                        response.AddHeader("Content-Encoding", "gzip");
                                        data = GZip.Compress(data);
                                }

                                using (BinaryWriter writer = new BinaryWriter(response.OutputStream, new UTF8Encoding(), true)) // last arg is "leaveOpen", so that close of BinaryWriter will not close the output stream
                                {
                                        // BinaryWriter.Write(byte[]) writes the raw bytes with no
                                        // length prefix, so the body is exactly the payload,
                                        // compressed or not.
                                        writer.Write(data);
                                        writer.Flush();
                                }
                                return true;
                        }
                        catch (Exception e)
                        {
                                this.log.Error(e.ToString());
                                return false;
                        }
                }

                /// <summary>
                /// Returns the first, and so oldest, queued request for the client, or null. The
                /// caller must hold the requests lock, and any exception is reported as null.
                /// </summary>
                private AddressedRequest TryGetRequest(Guid clientId)
                {
                        try
                        {
                                int index = this.requests.FindIndex(delegate(AddressedRequest r) { return r.clientId.Equals(clientId); });
                                if (index == -1)
                                {
                                        return null;
                                }
                                return this.requests[index];
                        }
                        catch (Exception)
                        {
                                return null;
                        }
                }

                /// <summary>
                /// Handlers run one at a time in subscription order. The first to return a message
                /// that MessageHelper does not judge invalid supplies the response, and later
                /// handlers are not called. A thrown exception is logged, its HResult is kept with
                /// the last one winning, and the next handler is tried.
                /// </summary>
                public HttpComm.Message NotifyClientRequestReceived(HttpComm.Message request)
                {
                    log.Info("Client request received.");
                    int internalError = 0;

                    if (this.onClientRequest != null)
                    {
                        foreach (ClientRequestEvent cre in this.onClientRequest.GetInvocationList())
                        {
                            try
                            {
                                        HttpComm.Message response = cre(request);
                                        if (!MessageHelper.IsInvalidMessage(response))
                                        {
                                            // Successful received response
                                            this.log.Info("Returning response (id={0}) for client request", response.id);
                                            return response;
                                        }
                                        // message is empty => other handlers (targets) are trying to resolve the request
                                }
                                catch (System.Exception ex)
                                {
                                        // handler throws something
                                        this.log.Error("Client request processing failed: {0}", ex.ToString());
                                        internalError = ex.HResult;
                                }
                        }
                    }

                        // If no handler answered and none threw, including when no handler is
                        // subscribed, the rejection carries E_INVALIDARG. Otherwise it carries the
                        // HResult of the last exception.
                        if (internalError == 0) // No exception from clients side
                        {
                        this.log.Error("Client request (id={0}, serviceId={1}, methodId={2}) was not handled.");
                                internalError = (int)HResult.E_INVALIDARG;
                        }
                        return MessageHelper.CreateExceptionMessage(request.id, ResultTypes.outcome_reject, internalError);

        }

                /// <summary>
                /// Handlers are offered the response in order until one returns true. An exception
                /// counts as not handled, and the next handler is tried. With no subscribers, the
                /// response is discarded without a log entry.
                /// </summary>
                private void NotifyClientResponseReceived(HttpComm.Message response)
                {
                        if (this.onClientResponse != null)
                        {
                                bool anyTargetProceed = false;
                                foreach (ClientResponseEvent cre in this.onClientResponse.GetInvocationList())
                                {
                                        try
                                        {
                                                if (cre(response))
                                                {
                                                        anyTargetProceed = true;
                                                        break;
                                                }
                                        }
                                        catch (System.Exception ex)
                                        {
                                                this.log.Error(ex.ToString());
                                        }
                                }
                                if (!anyTargetProceed)
                                {
                                        this.log.Info("Unprocessed response (id={0}) dropped.", response.id);
                                }
                        }
                }

                /// <summary>
                /// A poll either carries the client's reply to an earlier request or asks for new
                /// work. Monitor is used instead of lock because the requests lock must be released
                /// while this thread waits, so that SendRequest can add a message and signal during
                /// the wait.
                /// </summary>
                private void ProcessPollingRequest(HttpComm.Message response, Guid clientId, HttpListenerResponse packetResponse)
                {
                        log.Info("ServerRequest");

                        try
                        {
                                // A nonzero id marks a reply; the poll is answered at once with an
                                // empty message and does not wait for work.
                                if (response.id != 0)
                                {
                                        log.Info("A client response was received (id={0})", response.id.ToString());
                                        NotifyClientResponseReceived(response);
                                        log.Info("Return empty response.");
                                        SerializeResponse(packetResponse, MessageHelper.CreateEmptyMessage());
                                        return;
                                }

                                Monitor.Enter(this.requests);
                                AddressedRequest request = TryGetRequest(clientId);
                                if (request == null)
                                {
                                        Monitor.Exit(this.requests);
                                        // If the client was removed since registration, Client
                                        // returns null and the resulting exception reaches the
                                        // catch below, which answers with an empty message.
                                        if (!this.ClientsManager.Client(clientId).WaitForServerRequest(CommServerHost.pollingTimeout))
                                        {
                                                log.Info("Timeout. Return empty response.");
                                                SerializeResponse(packetResponse, MessageHelper.CreateEmptyMessage());
                                            return;
                                        }

                                        Monitor.Enter(this.requests);
                                        // The signal does not guarantee a message is still queued,
                                        // since another poll for the same client can take it
                                        // first, so the lookup is repeated under the lock.
                                        request = TryGetRequest(clientId);
                                        if (request == null)
                                        {
                                                Monitor.Exit(this.requests);
                                                log.Info("Invalid request. Return empty response.");
                                                SerializeResponse(packetResponse, MessageHelper.CreateEmptyMessage());
                                                return;
                                        }
                                }

                                log.Info("Return response (id={0}).", request.message.id.ToString());
                                // The lock is held through serialization, so no other poll can
                                // deliver the same message. The message is removed only if writing
                                // succeeded; otherwise it stays for the next poll.
                                if (SerializeResponse(packetResponse, request.message))
                                {
                                        this.requests.Remove(request);
                                }
                                Monitor.Exit(this.requests);

                        }
                        catch (Exception ex)
                        {
                                // IsEntered checks the current thread, so the lock is released
                                // only if this thread still holds it when the exception occurs.
                                if(Monitor.IsEntered(this.requests))
                                {
                                    Monitor.Exit(this.requests);
                                }
                                log.Error(ex.ToString());
                                SerializeResponse(packetResponse, MessageHelper.CreateEmptyMessage());
                        }
                }
        }

        /// <summary>
        /// Thrown by SendRequest when the target client is not registered.
        /// </summary>
        [Serializable]
        public class ClientNotFoundException : System.Exception
        {
                public ClientNotFoundException()
                {
                }

                public ClientNotFoundException(string message)
                    : base(message)
                {
                }
                public ClientNotFoundException(string message, System.Exception innerException)
                    : base(message, innerException)
                {
                }

                /// <summary>
                /// Serialization constructor that lets a [Serializable] exception be rebuilt from
                /// SerializationInfo.
                /// </summary>
                protected ClientNotFoundException(SerializationInfo info, StreamingContext context)
                    : base(info, context)
                {
                }
        }

        /// <summary>
        /// Pairs a queued message with the client that may fetch it by polling.
        /// </summary>
        internal class AddressedRequest
        {
                public Guid clientId;
                public HttpComm.Message message;
        }
} // namespace AgentFramework
