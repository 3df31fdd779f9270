/*
 * Maps a controller message type to the endpoint alert type of the same name, for the eight types
 * listed.
 */
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;

namespace LANDETRO.SEP.Core.PEU.Utility
{
    static class MessageTypeExtension
    {
        /// <summary>
        /// An extension method, so it is called as messageType.ToAlertType().
        /// </summary>
        public static EndPointAlertType ToAlertType(this MessageType m)
        {
            switch (m)
            {
                case MessageType.DaldarioQuickScan:
                    return EndPointAlertType.DaldarioQuickScan;
                case MessageType.DaldarioFullScan:
                    return EndPointAlertType.DaldarioFullScan;
                case MessageType.DaldarioUpdateDefinition:
                    return EndPointAlertType.DaldarioUpdateDefinition;
                case MessageType.DaldarioUpdateDefinitionFailed:
                    return EndPointAlertType.DaldarioUpdateDefinitionFailed;
                case MessageType.DaldarioThreatFound:
                    return EndPointAlertType.DaldarioThreatFound;
                case MessageType.DaldarioThreatDeleteOrDie:
                    return EndPointAlertType.DaldarioThreatDeleteOrDie;
                case MessageType.DaldarioPolicyError:
                    return EndPointAlertType.DaldarioPolicyError;
                case MessageType.DaldarioEndpointNotResponding:
                    return EndPointAlertType.DaldarioEndpointNotResponding;
                // Any message type not listed, including one added to the enum later, becomes a
                // threat-found alert without any error, so a new type needs its own case here.
                default:
                    return EndPointAlertType.DaldarioThreatFound;
            }
        }
    }
}
