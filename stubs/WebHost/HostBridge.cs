// Stands in for IIS: the object that lives in the site's application domain and runs each
// request through the ASP.NET pipeline (HttpRuntime.ProcessRequest).
using System;
using System.Web;

namespace WebHost
{
    /// <summary>
    /// Created by ApplicationHost in the site's domain; takes plain values across the domain
    /// boundary and gives back the response.
    /// </summary>
    public class HostBridge : MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public Reply Process(string verb, string path, string query, string protocol, string[] headerNames, string[] headerValues,
            byte[] body, string localAddress, int localPort, string remoteAddress, int remotePort)
        {
            var request = new ListenerWorkerRequest(verb, path, query, protocol, headerNames, headerValues, body,
                localAddress, localPort, remoteAddress, remotePort);
            HttpRuntime.ProcessRequest(request);
            return request.WaitForReply();
        }
    }

    /// <summary>
    /// The response of one request, as it crosses back to the listener.
    /// </summary>
    [Serializable]
    public class Reply
    {
        public int Status;
        public string[] HeaderNames;
        public string[] HeaderValues;
        public byte[] Body;
    }
}
