/*
 * Exception for an invalid destination address; the parameterless constructor supplies that
 * default message, and the others pass a message and an optional inner exception to Exception.
 */
using System;

namespace AgentFramework
{
        public class InvalidDestinationEndpoint : Exception
        {
                public InvalidDestinationEndpoint()
                    : base("Invalid destination address.")
                {
                }

                public InvalidDestinationEndpoint(string message)
                    : base(message)
                {
                }

                public InvalidDestinationEndpoint(string message, Exception inner)
                    : base(message, inner)
                {
                }
        }
}
