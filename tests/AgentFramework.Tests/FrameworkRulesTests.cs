/*
 * Unit checks of the agent framework's message rules, run without a server. They cover framing and
 * gzip round trips, exception messages, per-client request limits, path matching for requests, and
 * how error enums map to numbers and HRESULTs. Each test builds its own objects, so the tests
 * share no state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AgentFramework;
using Xunit;

namespace AgentFramework.Tests
{
    public class FrameworkRulesTests
    {
        [Fact]
        public void Message_survives_framing_plain_and_gzipped()
        {
            // 5000 bytes cycling through 0 to 6. The data is repetitive enough that gzip must make
            // the framed message smaller.
            var data = Enumerable.Range(0, 5000).Select(i => (byte)(i % 7)).ToArray();
            // Tag 2, service id 15 and method id 7. The round trip below reads them back from the
            // tag and from the packed type.
            var message = ServiceRequest.Create(2, 15, 7, data);
            message.clientId = Guid.NewGuid().ToByteArray();

            byte[] framed = MessageHelper.RequestDataFromMessage(message);
            byte[] zipped = GZip.Compress(framed);
            Assert.True(zipped.Length < framed.Length);

            // The plain frame is read with the gzip flag off and the compressed one with it on.
            // Both must return every field, including the client id set after creation.
            foreach (var pair in new[] { Tuple.Create(framed, false), Tuple.Create(zipped, true) })
            {
                var back = MessageHelper.MessageFromRequestData(new MemoryStream(pair.Item1), pair.Item2);
                Assert.Equal(message.id, back.id);
                Assert.Equal(15, RequestType.GetServiceId(back.type));
                Assert.Equal(7, RequestType.GetMethodId(back.type));
                Assert.Equal(2, back.tag);
                Assert.Equal(data, back.data);
                Assert.Equal(message.clientId, back.clientId);
            }
        }

        [Fact]
        public void Exception_message_carries_error_and_system_codes()
        {
            // Built with AgentNotFound and E_FAIL. The data is a protobuf ErrorInformation whose
            // codes must come back as 0x68 and as 0x80004005 read as a signed int.
            var message = MessageHelper.CreateExceptionMessage(42, (int)AgentErrorCode.AgentNotFound, (int)HResult.E_FAIL);
            Assert.Equal((int)MessageFlags.ExceptionMessageFlag, message.flags);
            var info = ProtoBufDataSerializer.Deserialize<HttpComm.ErrorInformation>(message.data);
            Assert.Equal(0x68, info.errorCode);
            Assert.Equal(unchecked((int)0x80004005), info.systemErrorCode);
            // An empty message counts as invalid.
            Assert.True(MessageHelper.IsInvalidMessage(MessageHelper.CreateEmptyMessage()));
        }

        [Fact]
        public void Flood_protection_refuses_the_request_past_the_limit_and_forgives_after_the_interval()
        {
            // Allows 3 requests per client within 300 ms. The fourth call for the same client is
            // flagged, and another client is counted separately. After 400 ms the first client
            // passes again.
            var protection = new FloodProtection(3, TimeSpan.FromMilliseconds(300));
            var client = Guid.NewGuid();
            var other = Guid.NewGuid();

            Assert.False(protection.IsClientAttacking(client));
            Assert.False(protection.IsClientAttacking(client));
            Assert.False(protection.IsClientAttacking(client));
            Assert.True(protection.IsClientAttacking(client));
            Assert.False(protection.IsClientAttacking(other));

            Thread.Sleep(400);
            Assert.False(protection.IsClientAttacking(client));
        }

        [Fact]
        public void Request_validator_matches_the_request_name_under_the_server_path_only()
        {
            // The request path must be the registered server path followed by the request name,
            // compared without regard to case. A different request name or a different first
            // segment fails.
            var urls = new List<string> { "http://127.0.0.1:8095/AlraDexServer/" };
            Assert.True(RequestValidator.IsValid("/AlraDexServer/ServerRequest", urls, "ServerRequest"));
            Assert.True(RequestValidator.IsValid("/alradexserver/serverrequest", urls, "ServerRequest"));
            Assert.False(RequestValidator.IsValid("/AlraDexServer/ServerResponse", urls, "ServerRequest"));
            Assert.False(RequestValidator.IsValid("/Other/ServerRequest", urls, "ServerRequest"));
        }

        [Fact]
        public void Agent_exception_codes_map_to_the_component_enum_and_hresult()
        {
            // The typed exception keeps its enum code and starts its message with the code name
            // and a colon. The base class exposes the same code as the raw number 0x68.
            var ex = new DerivedAgentException<LanGuardErrorCode>(LanGuardErrorCode.AgentNotFound, 5);
            Assert.Equal(LanGuardErrorCode.AgentNotFound, ex.ErrorCode);
            Assert.StartsWith("AgentNotFound: ", ex.Message);
            Assert.Equal(0x68, ((AgentException)ex).ErrorCode);

            // the same number names different things in different components
            Assert.Equal(0x64, (int)ControllerErrorCode.DebugFailed);
            Assert.Equal("AgentNotInstalled", ((ControllerErrorCode)0x65).ToString());

            // An AgentException given 0 as its system code reports E_FAIL as its HRESULT. One
            // given 5 reports 5.
            Assert.Equal((int)HResult.E_FAIL, AgentException.HResultFromException(new AgentException(1, 0)));
            Assert.Equal(5, AgentException.HResultFromException(ex));
        }
    }
}
