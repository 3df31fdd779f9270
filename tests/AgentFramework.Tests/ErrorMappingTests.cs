/*
 * Checks how agent error numbers and failed agent results become the faults the wrapper throws. A
 * raw number becomes the fault of a component whose codes contain that value. Typed exceptions map
 * their enum code by name. A failed result keeps the agent's text as the fault's detailed message.
 */
using System;
using AgentFramework;
using LANDETRO.SEP.Core.ControllerManager.Base;
using Xunit;

namespace AgentFramework.Tests
{
    public class ErrorMappingTests
    {
        [Fact]
        public void Agent_error_numbers_map_to_the_service_fault_codes()
        {
            // an agent that is not connected: 0x68 is AgentNotFound for the controller as well
            var fault = ExceptionHelper.ConvertAgentException(new AgentException((int)AgentErrorCode.AgentNotFound, (int)HResult.E_FAIL));
            Assert.IsType<WrapperControllerException>(fault);
            Assert.Equal((int)ControllerError.AgentNotFound, fault.GetMessageEventLogID());

            // a number only the LanGuard codes know
            fault = ExceptionHelper.ConvertAgentException(new AgentException((int)LanGuardErrorCode.UpdateFailed, 0));
            Assert.IsType<WrapperLanguardException>(fault);

            // typed codes map by name
            var agentFault = ExceptionHelper.Convert(new ShutdownException(AgentErrorCode.AccessDenied, 5));
            Assert.Equal((int)AgentError.AccessDenied, agentFault.GetMessageEventLogID());
            var controllerFault = ExceptionHelper.Convert(new ControllerException(ControllerErrorCode.MSITimeout, 0));
            Assert.Equal((int)ControllerError.MSITimeout, controllerFault.GetMessageEventLogID());
        }

        [Fact]
        public void Failed_agent_result_becomes_an_agent_fault_with_the_agent_text()
        {
            var result = new AgentResult(new IntegratorController.ResultsList.AgentResult()
            {
                name = "PC1",
                errorCode = (int)AgentErrorCode.AgentNotFound,
                data = System.Text.Encoding.UTF8.GetBytes("Agent PC1 is not connected")
            });
            // An error code in the result makes Succeded false. Convert then uses that code and
            // decodes the UTF-8 data as the detailed message.
            Assert.False(result.Succeded);
            var fault = ExceptionHelper.Convert(result);
            Assert.Equal((int)AgentError.AgentNotFound, fault.GetMessageEventLogID());
            Assert.Equal("Agent PC1 is not connected", fault.DetailedMessage);
        }
    }
}
