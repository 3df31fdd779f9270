/*
 * Runs a minimal SMTP server. One background thread accepts connections and starts a background
 * thread for each client. That thread answers commands and stores each accepted DATA body. The
 * messages list is both the store and the lock: Serve adds to it and calls PulseAll, while
 * WaitForMessages waits on it.
 */
namespace Mail.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// A small SMTP server on 127.0.0.1 for the tests: it keeps every message it accepts, and can
    /// refuse the first messages with a transient error.
    /// </summary>
    internal sealed class SmtpListener : IDisposable
    {
        /// <summary>
        /// Port 0 lets the OS choose a free port; Port reads it back from the bound endpoint.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly List<string> messages = new List<string>();
        /// <summary>
        /// Decremented under the messages lock, once for each refused DATA.
        /// </summary>
        private int refuseFirst;

        internal SmtpListener(int refuseFirst = 0)
        {
            this.refuseFirst = refuseFirst;
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        internal int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// Counts every completed DATA, whether refused or stored, and is written under the
        /// messages lock.
        /// </summary>
        internal int Attempts { get; private set; }

        /// <summary>
        /// A port on 127.0.0.1 that nothing listens on at the time of the call.
        /// </summary>
        internal static int UnusedPort()
        {
            return global::Tests.Shared.TestEnvironment.FreePort();
        }

        /// <summary>
        /// Waits for the given number of accepted messages and returns them.
        /// </summary>
        internal List<string> WaitForMessages(int count, TimeSpan timeout)
        {
            // Waits in 200 ms slices and is woken early by the PulseAll in Serve. On timeout it
            // returns what it has, which may be fewer than count, and it returns a copy, so later
            // arrivals don't change the caller's list.
            DateTime end = DateTime.UtcNow + timeout;
            lock (messages)
            {
                while (messages.Count < count && DateTime.UtcNow < end)
                {
                    Monitor.Wait(messages, TimeSpan.FromMilliseconds(200));
                }

                return new List<string>(messages);
            }
        }

        public void Dispose()
        {
            // Stopping makes the blocked AcceptTcpClient throw, which ends the accept thread.
            listener.Stop();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            using (StreamReader reader = new StreamReader(stream, Encoding.ASCII))
            using (StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                try
                {
                    writer.WriteLine("220 127.0.0.1 test SMTP");
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // Only the first four characters, upper-cased, choose the reply: "MAIL
                        // FROM:<a>" becomes "MAIL" and gets the generic 250.
                        string command = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line.ToUpperInvariant();
                        if (command == "EHLO")
                        {
                            // "250-" continues the EHLO reply and "250 " ends it; no AUTH
                            // extension is offered.
                            writer.WriteLine("250-127.0.0.1");
                            writer.WriteLine("250 8BITMIME");
                        }
                        else if (command == "DATA")
                        {
                            writer.WriteLine("354 end with <CRLF>.<CRLF>");
                            StringBuilder data = new StringBuilder();
                            // Reads until the lone "." line or the end of the stream.
                            while ((line = reader.ReadLine()) != null && line != ".")
                            {
                                // Undoes dot-stuffing, so "..x" is stored as ".x"; each line is
                                // stored with its CRLF restored.
                                data.Append(line.StartsWith("..", StringComparison.Ordinal) ? line.Substring(1) : line).Append("\r\n");
                            }

                            lock (messages)
                            {
                                Attempts++;
                                // A refused message is dropped, and continue skips the 250 reply
                                // while the connection stays open for the next command.
                                if (refuseFirst > 0)
                                {
                                    refuseFirst--;
                                    writer.WriteLine("451 try again later");
                                    continue;
                                }

                                messages.Add(data.ToString());
                                Monitor.PulseAll(messages);
                            }

                            writer.WriteLine("250 queued");
                        }
                        else if (command == "QUIT")
                        {
                            writer.WriteLine("221 bye");
                            return;
                        }
                        else
                        {
                            // Every other command, such as MAIL, RCPT or RSET, is accepted.
                            writer.WriteLine("250 ok");
                        }
                    }
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
