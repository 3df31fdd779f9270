/*
 * Defines the bit values used in a message's flags field and the delegate signatures for client
 * connect, disconnect, request and response events.
 */
using System;
using System.Timers;
using System.Security.Principal;
using System.Net.NetworkInformation;

namespace AgentFramework
{
    /// <summary>
    /// Possible message flags
    /// </summary>
    public enum MessageFlags
    {
        RequestMessageFlag      = 0x00,
        ResponseMessageFlag     = 0x01,
        OneWayMessageFlag       = 0x02,
        ExceptionMessageFlag    = 0x04
    }

    /// <summary>
    /// Connection event delegates
    /// </summary>
    public delegate void ClientConnectedEvent(Guid clientId);
    public delegate void ClientDisconnectedEvent(Guid clientId);
    public delegate HttpComm.Message ClientRequestEvent(HttpComm.Message request);
    /// <summary>
    /// DuplexHttpService's handler returns true only when the response id matched a pending
    /// request.
    /// </summary>
    public delegate bool ClientResponseEvent(HttpComm.Message response);
}
