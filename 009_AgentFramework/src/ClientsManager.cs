/*
 * Tracks which polling clients are connected, keyed by Guid, and raises connected and disconnected
 * events as clients come and go. AddClient registers a client or refreshes its last-request time,
 * and keeps a new client only if a ClientConnected handler is attached. A background thread
 * started by Start wakes every half polling timeout and drops clients whose last request is at
 * least two polling timeouts old, raising ClientDisconnected and disposing each one. All access to
 * the client list goes through connectedClientsLock. Start must run before Stop, and Dispose stops
 * the thread only when it was started.
 */
namespace AgentFramework
{
        using System;
        using System.Collections.Generic;
        using System.Linq;
        using System.Threading;

        public class ClientsManager : IDisposable
        {
                protected bool disposed;

                private Log log = new Log("ClientsManager");
                private List<ConnectedClient> connectedClients = new List<ConnectedClient>();
                /// <summary>
                /// Guards every read and write of connectedClients, including the sweep thread's
                /// replacement of the whole list.
                /// </summary>
                private object connectedClientsLock = new object();
                Thread clientChecking;
                /// <summary>
                /// Set by Stop to wake the sweep thread out of its wait and end its loop.
                /// </summary>
                AutoResetEvent stopClientChecking = new AutoResetEvent(false);
                /// <summary>
                /// Milliseconds; the sweep derives both its interval and its expiry age from this
                /// value.
                /// </summary>
                private int pollingTimeout;
                /// <summary>
                /// Lets Dispose call Stop only when a sweep thread exists to join.
                /// </summary>
                private bool started;

                public event ClientConnectedEvent ClientConnected;
                public event ClientDisconnectedEvent ClientDisconnected;

                public ClientsManager()
                {
                        // With 20000 ms the sweep runs every 10 seconds and drops clients idle for
                        // 40 seconds.
                        pollingTimeout = 20000; // default polling timeout
                }

                public ClientsManager(int pollingTimeout)
                {
                        this.pollingTimeout = pollingTimeout;
                }

                public void Dispose()
                {
                        this.Dispose(true);
                        GC.SuppressFinalize(this);
                }

                /// <summary>
                /// Standard dispose pattern; the disposed flag turns a second call into a no-op.
                /// </summary>
                protected virtual void Dispose(bool disposing)
                {
                        if (!this.disposed)
                        {
                                if (disposing)
                                {
                                        if (started)
                                        {
                                                // Stop has to come before the event is disposed,
                                                // because the sweep thread still waits on that
                                                // event.
                                                this.Stop();
                                        }

                                        if (this.stopClientChecking != null)
                                        {
                                                this.stopClientChecking.Dispose();
                                        }
                                }

                                this.disposed = true;
                        }
                }

                /// <summary>
                /// Stop joins the thread created here, so calling Stop before Start would
                /// dereference a null thread.
                /// </summary>
                public void Start()
                {
                        this.clientChecking = new Thread(new ThreadStart(this.CheckClients));
                        this.clientChecking.Start();
                        this.started = true;
                }

                public void Stop()
                {
                        // The sweep thread sees the signal in its WaitOne and breaks out. Join
                        // then blocks until it has finished its last pass.
                        this.stopClientChecking.Set();
                        this.clientChecking.Join();
                        this.started = false;
                }

                /// <summary>
                /// For a known client, refreshes lastRequest so the sweep does not expire it, and
                /// returns true without raising any event. A new client is added under the lock,
                /// and the connected event is raised outside it. If no handler is subscribed, the
                /// client is disposed and removed again and false is returned, which the host turns
                /// into a 503.
                /// </summary>
                public bool AddClient(Guid clientId)
                {
                        lock (connectedClientsLock)
                        {
                                int index = this.connectedClients.FindIndex(c => c.id.Equals(clientId));
                                if (index != -1)
                                {
                                        this.connectedClients[index].lastRequest = DateTime.Now;
                                        return true;
                                }
                                else
                                {
                                        this.connectedClients.Add(new ConnectedClient(clientId));
                                }
                        }

                        bool clientSuccessfulyRegistered = NotifyClientConnected(clientId);
                        if (!clientSuccessfulyRegistered)
                        {
                                lock (connectedClientsLock)
                                {
                                        // Removes every entry with this id, disposing each one
                                        // before it leaves the list.
                                        this.connectedClients.Where(sc => sc.id.Equals(clientId)).ToList().ForEach(sc => sc.Dispose());
                                        this.connectedClients.RemoveAll(sc => sc.id.Equals(clientId));
                                }
                        }
                        return clientSuccessfulyRegistered;
                }

                /// <summary>
                /// Unknown ids are ignored. The disconnected event is raised while
                /// connectedClientsLock is still held, and the client is disposed only afterwards,
                /// so a handler still sees a usable object.
                /// </summary>
                public void RemoveClient(Guid clientId)
                {
                        this.log.Info("Remove connected client {0}", clientId);
                        lock (this.connectedClientsLock)
                        {
                                int index = this.connectedClients.FindIndex(c => c.id.Equals(clientId));
                                if (index == -1)
                                {
                                        return;
                                }

                                ConnectedClient client = this.connectedClients[index];
                                this.connectedClients.RemoveAt(index);
                                NotifyClientDisconnected(client.id);
                                client.Dispose();
                        }
                        this.log.Info("Remove connected client {0} <<", clientId);
                }

                /// <summary>
                /// Returns the live entry rather than a copy, so callers share its lastRequest and
                /// its wait event. Returns null and logs an error when the id is not registered.
                /// </summary>
                public ConnectedClient Client(Guid id)
                {
                        lock (this.connectedClientsLock)
                        {
                                int index = this.connectedClients.FindIndex(c => c.id.Equals(id));
                                if (index == -1)
                                {
                                        log.Error("There is no connected client {0}", id);
                                        return null;
                                }
                                return this.connectedClients[index];
                        }
                }

                /// <summary>
                /// Runs on the sweep thread. Each pass selects and removes expired clients under
                /// the lock, then raises events and disposes them outside it, so handlers do not
                /// run with the lock held. The first pass happens immediately, and later passes
                /// follow each wait.
                /// </summary>
                private void CheckClients()
                {
                        this.log.Info("Start checking clients");

                        // Integer division: 20000 ms gives 40000 / 1000 = 40 seconds, while any
                        // timeout below 500 ms gives a zero interval.
                        TimeSpan checkingTimeInterval = new TimeSpan(0, 0, (2 * pollingTimeout) / 1000);
                        int nextClientCheckingTimeoutMilisec = pollingTimeout / 2;

                        while (true)
                        {
                                // A client expires when its lastRequest is at or before this
                                // moment, which with the default means older than 40 seconds.
                                DateTime lastTime = DateTime.Now -  checkingTimeInterval;

                                List<ConnectedClient> disconnectedClients;

                                lock (this.connectedClientsLock)
                                {
                                        disconnectedClients = connectedClients.Where(c => c.lastRequest <= lastTime).ToList();
                                        if (disconnectedClients.Count > 0)
                                        {
                                                // The list is replaced by a new one instead of being
                                                // edited in place. Except compares entries by
                                                // reference here, since ConnectedClient defines no
                                                // equality of its own.
                                                connectedClients = connectedClients.Except(disconnectedClients).ToList();
                                        }
                                }

                                foreach (var disconnectedClient in disconnectedClients)
                                {
                                        NotifyClientDisconnected(disconnectedClient.id);
                                        disconnectedClient.Dispose();
                                }

                                // Returns true as soon as Stop sets the event; otherwise it times
                                // out after half the polling timeout and the loop makes another
                                // pass.
                                if (stopClientChecking.WaitOne(nextClientCheckingTimeoutMilisec))
                                {
                                    break;
                                }
                        }

                        this.log.Info("Stop checking clients");
                }

                /// <summary>
                /// Returns false when nobody has subscribed, which AddClient treats as a failed
                /// registration.
                /// </summary>
                private bool NotifyClientConnected(Guid clientId)
                {
                        this.log.Info("Client {0} connected", clientId);
                        if (this.ClientConnected == null)
                        {
                                this.log.Info("There is no one to notify about it.");
                                return false;
                        }

                        this.ClientConnected(clientId);
                        return true;
                }

                private void NotifyClientDisconnected(Guid clientId)
                {
                        this.log.Info("Client {0} disconnected", clientId);
                        if (this.ClientDisconnected == null)
                        {
                                this.log.Info("There is no one to notify about it.");
                                return;
                        }

                        this.ClientDisconnected(clientId);
                }
        }

        /// <summary>
        /// One registered client: its id, the time of its last poll, and an auto-reset event that
        /// wakes a poll waiting for work queued for this client.
        /// </summary>
        public class ConnectedClient : IDisposable
        {
                public Guid id { get; set; }
                public DateTime lastRequest { get; set; }

                private AutoResetEvent newRequestEvent;
                private bool _disposed;

                public ConnectedClient(Guid clientId)
                {
                        this.id = clientId;
                        // Starts the idle clock at creation, so a new client is not expired on the
                        // next sweep.
                        this.lastRequest = DateTime.Now;
                        this.newRequestEvent = new AutoResetEvent(false);
                }

                /// <summary>
                /// An AutoResetEvent stays signalled until one wait consumes it, so a request
                /// queued while no poll is waiting is still seen by the next wait.
                /// </summary>
                public void NewServerRequest()
                {
                        this.newRequestEvent.Set();
                }

                /// <summary>
                /// Returns true when signalled within the given milliseconds and false on timeout;
                /// each signal releases a single waiter.
                /// </summary>
                public bool WaitForServerRequest(int milliseconds)
                {
                        return this.newRequestEvent.WaitOne(milliseconds);
                }

                protected virtual void Dispose(bool disposing)
                {
                        if (!_disposed)
                        {
                                if (disposing)
                                {
                                        if (this.newRequestEvent != null)
                                        {
                                                this.newRequestEvent.Dispose();
                                        }
                                }
                                _disposed = true;
                        }
                }

                public void Dispose()
                {
                        this.Dispose(true);
                        GC.SuppressFinalize(this);
                }
        }

} // AgentFramework
