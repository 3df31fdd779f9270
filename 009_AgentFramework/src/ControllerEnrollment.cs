/*
 * Answers a controller's enrollment request with the tenants it may serve. OnClientRequest checks
 * the service id and reads the user name and password. It passes them, with the controller's Guid
 * string, to the Enroll event, and the tenants the event returns form the reply. Refusals thrown
 * as ControllerEnrollmentException go back as a numeric error code; other failures go back as
 * message text.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace AgentFramework
{
    /// <summary>
    /// Enrollment of a new controller: it sends a user's credentials and gets the tenants it may
    /// serve.
    /// </summary>
    [ServiceId(8)]
    [CommunicationId(0)]
    public class ControllerEnrollment : DuplexHttpService
    {
        [ProtoContract(Name = @"Tenant")]
        [Serializable]
        public class Tenant
        {
            [ProtoMember(1)] public string name;
            [ProtoMember(2)] public string displayName;
            /// <summary>
            /// Sent to the enrolling controller along with each tenant's name and display name.
            /// </summary>
            [ProtoMember(3)] public string handshakeKey;
        }

        [ProtoContract(Name = @"EnrollParameters")]
        public class EnrollParameters
        {
            [ProtoMember(1)] public string userName;
            [ProtoMember(2)] public string password;
        }

        [ProtoContract(Name = @"TenantList")]
        public class TenantList
        {
            [ProtoMember(1)] public List<Tenant> tenants = new List<Tenant>();
        }

        public delegate List<Tenant> EnrollEvent(string controllerID, string userName, string password);

        /// <summary>
        /// With no subscriber, or when the subscriber returns null, the controller gets an empty
        /// tenant list rather than an error.
        /// </summary>
        public event EnrollEvent Enroll;

        private Log log = new Log("ControllerEnrollment");

        public ControllerEnrollment(ICommunicationServer server)
            : base(server)
        {
            onClientRequest = OnClientRequest;
        }

        private HttpComm.Message OnClientRequest(HttpComm.Message request)
        {
            if (RequestType.GetServiceId(request.type) != GetServiceId())
            {
                return ServiceResponse.CreateInvalid(request);
            }
            try
            {
                // Null data becomes an empty array, so missing credentials deserialize as null
                // strings instead of failing.
                var parameters = ProtoBufDataSerializer.Deserialize<EnrollParameters>(request.data ?? new byte[0]);
                var result = new TenantList();
                if (Enroll != null)
                {
                    // The client id is normalised through Guid, so the handler sees the standard
                    // lowercase, hyphenated form.
                    List<Tenant> tenants = Enroll(new Guid(request.clientId).ToString(), parameters.userName, parameters.password);
                    if (tenants != null)
                    {
                        result.tenants.AddRange(tenants);
                    }
                }
                return ServiceResponse.Create(request, result);
            }
            catch (ControllerEnrollmentException e)
            {
                log.Error(e.ToString());
                return MessageHelper.CreateExceptionMessage(request.id, (int)e.ErrorCode, e.HResult);
            }
            catch (Exception e)
            {
                log.Error(e.ToString());
                return ServiceResponse.CreateException(request, e.Message);
            }
        }
    }
}

namespace AgentFramework
{
    /// <summary>
    /// A controller's enrollment was refused; the controller gets the code.
    /// </summary>
    public class ControllerEnrollmentException : DerivedAgentException<PlatformErrorCode>
    {
        public ControllerEnrollmentException(PlatformErrorCode errorCode, int hresult)
            : base(errorCode, hresult) { }
    }
}
