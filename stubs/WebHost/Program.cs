// Stands in for IIS: listens on 127.0.0.1 with HttpListener and hands each request to the
// ASP.NET runtime of the site (System.Web.Hosting.ApplicationHost), as IIS would.
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Web.Hosting;

namespace WebHost
{
    /// <summary>
    /// Usage: WebHost.exe &lt;site folder&gt; [address], address defaulting to http://127.0.0.1:8080/.
    /// The host copies itself into the site's bin/ so the site's application domain can load the
    /// bridge, then serves until Enter is pressed or the process is stopped.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Main copies the host assembly into the site's bin and creates the site's application
        /// domain at the virtual root "/". A background thread then takes each HttpListener context
        /// and queues Serve for it on the thread pool. Serve reads the body and headers, passes
        /// them to HostBridge.Process, and writes the returned status, headers and body back.
        /// Content-Length and Transfer-Encoding from ASP.NET are dropped, because HttpListener
        /// takes the length from ContentLength64, which is set to the body's size.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: WebHost <site folder> [http://127.0.0.1:8080/]");
                return 1;
            }
            string site = Path.GetFullPath(args[0]);
            string prefix = args.Length > 1 ? args[1] : "http://127.0.0.1:8080/";

            string self = typeof(Program).Assembly.Location;
            string inBin = Path.Combine(site, "bin", Path.GetFileName(self));
            if (!string.Equals(Path.GetFullPath(self), Path.GetFullPath(inBin), StringComparison.Ordinal))
            {
                File.Copy(self, inBin, true);
            }

            var bridge = (HostBridge)ApplicationHost.CreateApplicationHost(typeof(HostBridge), "/", site);
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("Serving {0} on {1}", site, prefix);

            var worker = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (HttpListenerException) { break; }
                    catch (ObjectDisposedException) { break; }
                    ThreadPool.QueueUserWorkItem(_ => Serve(bridge, context));
                }
            }) { IsBackground = true };
            worker.Start();

            if (Console.IsInputRedirected)
            {
                Thread.Sleep(Timeout.Infinite);
            }
            Console.ReadLine();
            listener.Stop();
            return 0;
        }

        private static void Serve(HostBridge bridge, HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                byte[] body = new byte[0];
                if (request.HasEntityBody)
                {
                    using (var ms = new MemoryStream())
                    {
                        request.InputStream.CopyTo(ms);
                        body = ms.ToArray();
                    }
                }

                string[] headerNames = request.Headers.AllKeys;
                string[] headerValues = new string[headerNames.Length];
                for (int i = 0; i < headerNames.Length; i++)
                {
                    headerValues[i] = request.Headers[headerNames[i]];
                }

                var reply = bridge.Process(request.HttpMethod, request.Url.AbsolutePath, request.Url.Query.TrimStart('?'),
                    request.ProtocolVersion.ToString(), headerNames, headerValues, body,
                    request.LocalEndPoint.Address.ToString(), request.LocalEndPoint.Port,
                    request.RemoteEndPoint.Address.ToString(), request.RemoteEndPoint.Port);

                response.StatusCode = reply.Status;
                for (int i = 0; i < reply.HeaderNames.Length; i++)
                {
                    string name = reply.HeaderNames[i];
                    if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase) ||
                        name.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    if (name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        response.ContentType = reply.HeaderValues[i];
                    }
                    else if (name.Equals("Location", StringComparison.OrdinalIgnoreCase))
                    {
                        response.RedirectLocation = reply.HeaderValues[i];
                    }
                    else
                    {
                        response.Headers.Add(name, reply.HeaderValues[i]);
                    }
                }
                response.ContentLength64 = reply.Body.Length;
                response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                try { response.StatusCode = 500; } catch (InvalidOperationException) { }
            }
            finally
            {
                try { response.Close(); } catch (Exception) { }
            }
        }
    }
}
