// Stands in for the communication side of an agent's concentrator: long-polls the server's
// CommServerHost (ServerRequest), answers each request, and sends its own requests (ServerResponse).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AgentFramework;

namespace StandInAgent
{
    public class AgentClient
    {
        private readonly string serverUrl;
        private readonly string authorization;
        private int lastRequestId;

        public Guid ControllerId { get; private set; }
        public string ServerUrl { get { return serverUrl; } }
        /// <summary>
        /// The tenant's handshake key the controller was installed with (empty: not installed for a tenant)
        /// </summary>
        public string TenantKey { get; private set; }
        public AgentOperations Operations { get; private set; }
        public Action<string> Log { get; set; }

        public AgentClient(string serverUrl, Guid controllerId, string agentName, string agentId, string user, string password, string tenantKey = null)
        {
            this.serverUrl = serverUrl.EndsWith("/") ? serverUrl : serverUrl + "/";
            ControllerId = controllerId;
            TenantKey = tenantKey ?? "";
            Operations = new AgentOperations(this, agentName, agentId);
            if (!string.IsNullOrEmpty(user))
            {
                // the server decrypts the password it gets with the framework's Security
                string credentials = user + ":" + Security.Encrypt(password);
                authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));
            }
        }

        /// <summary>
        /// Polls until cancelled; each request the server sends is answered on the next post.
        /// </summary>
        public async Task RunAsync(CancellationToken ct)
        {
            _ = AnnounceWhenEnrolledAsync(ct);
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    HttpComm.Message request = await Task.Run(() => Post("ServerRequest", NewMessage(0, 0, 0, null)), ct);
                    if (request == null || MessageHelper.IsInvalidMessage(request))
                    {
                        continue;
                    }
                    WriteLog("request " + request.id + " service " + RequestType.GetServiceId(request.type) + " method " + RequestType.GetMethodId(request.type));
                    HttpComm.Message response = Operations.Answer(request);
                    response.clientId = ControllerId.ToByteArray();
                    await Task.Run(() => Post("ServerRequest", response), ct);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (Exception ex)
                {
                    WriteLog("poll failed: " + ex.Message);
                    try { await Task.Delay(1000, ct); } catch (OperationCanceledException) { break; }
                }
            }
        }

        /// <summary>
        /// Once the server holds this controller in a tenant (it hands out the controller's settings),
        /// the agent announces itself, as an agent does when its concentrator is enrolled.
        /// </summary>
        private async Task AnnounceWhenEnrolledAsync(CancellationToken ct)
        {
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    await Task.Delay(2000, ct);
                    if (await Task.Run(() => Operations.ControllerIsEnrolled() && Operations.Announce(), ct))
                    {
                        if (Operations.Reports)
                        {
                            await ReportAsync(ct);
                        }
                        return;
                    }
                }
                catch (OperationCanceledException)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Once announced, the agent reports its start, then every two seconds the new files of its
        /// watched folders.
        /// </summary>
        private async Task ReportAsync(CancellationToken ct)
        {
            bool started = false;
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    await Task.Run(() =>
                    {
                        started = started || Operations.ReportStart();
                        Operations.ReportFiles();
                    }, ct);
                    await Task.Delay(2000, ct);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    WriteLog("report failed: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Sends an agent's own request to a server service and returns the server's answer.
        /// </summary>
        public HttpComm.Message SendAgentRequest(byte communicationId, ushort serviceId, ushort methodId, string agentId, string agentName, byte[] data)
        {
            var agentRequest = new HttpComm.AgentRequest() { agentId = agentId, agentName = agentName, data = data };
            return SendRequest(communicationId, serviceId, methodId, ProtoBufDataSerializer.Serialize(agentRequest));
        }

        /// <summary>
        /// Sends the controller's own request to a server service and returns the server's answer.
        /// </summary>
        public HttpComm.Message SendRequest(byte communicationId, ushort serviceId, ushort methodId, byte[] data)
        {
            HttpComm.Message request = NewMessage(Interlocked.Increment(ref lastRequestId), RequestType.MakeType(serviceId, methodId), communicationId, data);
            return Post("ServerResponse", request);
        }

        private HttpComm.Message NewMessage(int id, int type, int tag, byte[] data)
        {
            return new HttpComm.Message()
            {
                id = id,
                type = type,
                tag = tag,
                flags = (int)MessageFlags.RequestMessageFlag,
                clientId = ControllerId.ToByteArray(),
                data = data ?? new byte[0],
                dataLength = (uint)(data != null ? data.Length : 0)
            };
        }

        private HttpComm.Message Post(string requestName, HttpComm.Message message)
        {
            byte[] body = MessageHelper.RequestDataFromMessage(message);
            var http = (HttpWebRequest)WebRequest.Create(serverUrl + requestName);
            http.Method = "POST";
            http.ContentType = "application/octet-stream";
            http.Timeout = 60000;
            http.ReadWriteTimeout = 60000;
            http.KeepAlive = false;
            if (authorization != null)
            {
                http.Headers[HttpRequestHeader.Authorization] = authorization;
            }
            if (body.Length > 1024)
            {
                body = GZip.Compress(body);
                http.Headers["Content-Encoding"] = "gzip";
            }
            http.ContentLength = body.Length;
            using (Stream s = http.GetRequestStream())
            {
                s.Write(body, 0, body.Length);
            }
            using (var response = (HttpWebResponse)http.GetResponse())
            using (var mem = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(mem);
                if (mem.Length == 0)
                {
                    return null;
                }
                mem.Position = 0;
                return MessageHelper.MessageFromRequestData(mem, response.Headers["Content-Encoding"] == "gzip");
            }
        }

        internal void WriteLog(string line)
        {
            Operations.AddLogLine(line);
            Log?.Invoke(line);
        }
    }
}
