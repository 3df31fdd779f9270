// Stands in for IIS: the worker request IIS gives ASP.NET for each call, here carrying the verb,
// headers, cookies and body that HttpListener received, and collecting the response.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace WebHost
{
    /// <summary>
    /// Keeps one request's verb, path, headers and fully read body for ASP.NET to read, and gathers
    /// into memory the status, headers and body that ASP.NET writes back. WaitForReply blocks until
    /// EndOfRequest sets the event, then returns a copy of what was gathered.
    /// </summary>
    internal class ListenerWorkerRequest : HttpWorkerRequest
    {
        private readonly string verb, path, query, protocol, localAddress, remoteAddress;
        private readonly int localPort, remotePort;
        private readonly string[] headerNames, headerValues;
        private readonly byte[] body;
        private readonly List<string> replyNames = new List<string>();
        private readonly List<string> replyValues = new List<string>();
        private readonly MemoryStream replyBody = new MemoryStream();
        private readonly ManualResetEvent done = new ManualResetEvent(false);
        private int status = 200;

        public ListenerWorkerRequest(string verb, string path, string query, string protocol, string[] headerNames, string[] headerValues,
            byte[] body, string localAddress, int localPort, string remoteAddress, int remotePort)
        {
            this.verb = verb; this.path = path; this.query = query ?? string.Empty; this.protocol = protocol;
            this.headerNames = headerNames; this.headerValues = headerValues; this.body = body ?? new byte[0];
            this.localAddress = localAddress; this.localPort = localPort;
            this.remoteAddress = remoteAddress; this.remotePort = remotePort;
        }

        public Reply WaitForReply()
        {
            done.WaitOne();
            return new Reply { Status = status, HeaderNames = replyNames.ToArray(), HeaderValues = replyValues.ToArray(), Body = replyBody.ToArray() };
        }

        public override string GetUriPath() { return path; }
        public override string GetQueryString() { return query; }
        public override byte[] GetQueryStringRawBytes() { return Encoding.ASCII.GetBytes(query); }
        public override string GetRawUrl() { return query.Length > 0 ? path + "?" + query : path; }
        public override string GetHttpVerbName() { return verb; }
        public override string GetHttpVersion() { return "HTTP/" + protocol; }
        public override string GetRemoteAddress() { return remoteAddress; }
        public override int GetRemotePort() { return remotePort; }
        public override string GetLocalAddress() { return localAddress; }
        public override int GetLocalPort() { return localPort; }
        public override string GetServerName() { return localAddress; }
        public override string GetAppPath() { return HttpRuntime.AppDomainAppVirtualPath; }
        public override string GetAppPathTranslated() { return HttpRuntime.AppDomainAppPath; }
        public override string GetFilePath() { return path; }
        public override string GetFilePathTranslated()
        {
            string relative = path.Substring(Math.Min(path.Length, GetAppPath().TrimEnd('/').Length)).TrimStart('/');
            return Path.Combine(GetAppPathTranslated(), relative.Replace('/', Path.DirectorySeparatorChar));
        }
        public override string GetPathInfo() { return string.Empty; }
        public override string MapPath(string virtualPath)
        {
            string relative = virtualPath.StartsWith(GetAppPath(), StringComparison.Ordinal) ? virtualPath.Substring(GetAppPath().Length) : virtualPath;
            return Path.Combine(GetAppPathTranslated(), relative.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
        }

        public override string GetKnownRequestHeader(int index)
        {
            return GetUnknownRequestHeader(GetKnownRequestHeaderName(index));
        }

        public override string GetUnknownRequestHeader(string name)
        {
            for (int i = 0; i < headerNames.Length; i++)
            {
                if (string.Equals(headerNames[i], name, StringComparison.OrdinalIgnoreCase)) return headerValues[i];
            }
            return null;
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            var list = new List<string[]>();
            for (int i = 0; i < headerNames.Length; i++)
            {
                if (GetKnownRequestHeaderIndex(headerNames[i]) < 0) list.Add(new[] { headerNames[i], headerValues[i] });
            }
            return list.ToArray();
        }

        public override byte[] GetPreloadedEntityBody() { return body; }
        public override int GetPreloadedEntityBodyLength() { return body.Length; }
        public override int GetTotalEntityBodyLength() { return body.Length; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }

        public override void SendStatus(int statusCode, string statusDescription) { status = statusCode; }
        public override void SendKnownResponseHeader(int index, string value) { replyNames.Add(GetKnownResponseHeaderName(index)); replyValues.Add(value); }
        public override void SendUnknownResponseHeader(string name, string value) { replyNames.Add(name); replyValues.Add(value); }
        public override void SendResponseFromMemory(byte[] data, int length) { replyBody.Write(data, 0, length); }
        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var fs = File.OpenRead(filename)) SendFromStream(fs, offset, length);
        }
        /// <summary>
        /// Writes nothing for a file handle, unlike IIS, which sends the bytes of the file that the
        /// handle refers to.
        /// </summary>
        public override void SendResponseFromFile(IntPtr handle, long offset, long length) { }
        /// <summary>
        /// Does nothing here, so all output stays in memory until EndOfRequest; IIS sends flushed
        /// output to the client at once.
        /// </summary>
        public override void FlushResponse(bool finalFlush) { }
        public override void EndOfRequest() { done.Set(); }

        private void SendFromStream(Stream stream, long offset, long length)
        {
            stream.Seek(offset, SeekOrigin.Begin);
            var buffer = new byte[64 * 1024];
            long left = length < 0 ? stream.Length - offset : length;
            while (left > 0)
            {
                int n = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, left));
                if (n <= 0) break;
                replyBody.Write(buffer, 0, n);
                left -= n;
            }
        }
    }
}
