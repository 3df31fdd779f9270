/*
 * Decides per client Guid whether requests arrive too fast, by counting consecutive requests that
 * each come less than timeInterval after the previous one. State for all clients lives in one
 * dictionary behind clientsLock. Each check first prunes entries idle for an hour, which happens
 * hourly or whenever more than a million clients are tracked.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AgentFramework
{
        public class FloodProtection
        {
                private Log log = new Log("FloodProtection");
                private Dictionary<Guid, ClientData> clients = new Dictionary<Guid, ClientData>();
                private int maxClientRequests;
                private TimeSpan timeInterval;
                private int maxAllowedClients = 1000000;
                private DateTime lastCleanup = DateTime.Now;
                private TimeSpan cleanupInterval = TimeSpan.FromHours(1);
                /// <summary>
                /// Clients whose last request is older than this are dropped at cleanup.
                /// </summary>
                private TimeSpan activeIterval = TimeSpan.FromHours(1);
                private object clientsLock = new Object();

                private class ClientData
                {
                        public DateTime lastRequest;
                        public int oftenRequestsCount;
                };

                public FloodProtection(int maxClientRequests, TimeSpan timeInterval)
                {
                        this.maxClientRequests = maxClientRequests;
                        this.timeInterval = timeInterval;
                }

                /// <summary>
                /// Example with 30 requests per second: the first request sets the count to 1, and
                /// each later one within a second of the previous adds 1, so the 31st reaches 31
                /// and returns true. The count then stays pinned at 31 until a gap of at least a
                /// second resets it to 1, so the warning is logged once per burst. Because only
                /// gaps are measured, steady requests every 0.9 seconds are also flagged from the
                /// 31st on.
                /// </summary>
                public bool IsClientAttacking(Guid clientId)
                {
                        lock (clientsLock)
                        {
                                DateTime now = DateTime.Now;
                                Cleanup(now);

                                if (!clients.ContainsKey(clientId))
                                {
                                        // client is new, just adding him
                                        clients[clientId] = new ClientData { lastRequest = now, oftenRequestsCount = 1 };
                                        return false;
                                }

                                ClientData client = clients[clientId];
                                if (now - client.lastRequest < timeInterval)
                                {
                                        client.lastRequest = now;
                                        ++client.oftenRequestsCount;
                                        if (client.oftenRequestsCount >= (maxClientRequests + 1))
                                        {
                                                if (client.oftenRequestsCount == (maxClientRequests + 1))
                                                        log.Warning("Client {0} has more than {1} requests in {2} seconds.", clientId, maxClientRequests, timeInterval.TotalSeconds);
                                                client.oftenRequestsCount = maxClientRequests + 1;

                                                return true;
                                        }
                                }
                                else
                                {
                                        client.lastRequest = now;
                                        client.oftenRequestsCount = 1;
                                }
                                return false;
                        }
                }

                private void Cleanup(DateTime now)
                {
                        if((now - lastCleanup > cleanupInterval) || clients.Count > maxAllowedClients)
                        {
                                // Builds a new dictionary holding only clients seen within the
                                // last hour. The cleanup time is reset even when nothing is
                                // removed.
                                clients = clients.
                                        Where(item => (now - item.Value.lastRequest) < activeIterval).
                                        ToDictionary(item => item.Key, item => item.Value);
                                lastCleanup = now;
                        }
                }

               
        }

} // namespace AgentFramework
