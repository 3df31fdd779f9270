/*
 * Reads and sets the debug severity level on agents and collects their logs, following the same
 * pattern as AgentService. Each list form sends one request via the inherited Call and wraps every
 * entry of the ResultsList reply in an AgentResult. The single-agent forms reset the inherited
 * agentDestinations to that agent, call the list form, and turn a failed first result into
 * LanGuardDebugException. An AgentException from Call is also rethrown as LanGuardDebugException,
 * keeping its error code and HResult.
 */
using AgentFramework;
using IntegratorController;
using static AgentFramework.Common;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace AgentFramework
{
    [ServiceId( 13 )]
    [CommunicationId( LanGuardCommon.LanGuardAgentCommId )]
    public class LanGuardDebugService : ForwardService
    {
        private Log log = new Log( "LanGuardDebugService" );

        //--------------------------------------------------------------------------------------------------------
        public LanGuardDebugService( ICommunicationServer server )
            : base( server )
        {

        }

        //--------------------------------------------------------------------------------------------------------
        public async Task<List<AgentResult>> GetLevel( CancellationToken ct )
        {
            log.Info( "GetLevel ..." );

            try
            {
                var protoParams = new IntegratorLanGuard.NoParams();
                // The empty NoParams request means the operation code alone selects the level
                // query.
                var result = await Call<ResultsList, IntegratorLanGuard.NoParams>( (ushort)OperationCode.GetLevel, protoParams, ct );

                // A cancellation that lands during the await is raised here instead of returning
                // results.
                ct.ThrowIfCancellationRequested();

                var resultList = new List<AgentResult>();

                // Does the same wrapping as AgentService's ExtractAgentResultList, written inline:
                // the reply order is kept and an empty reply gives an empty list.
                foreach( var ar in result.agentresult )
                {
                    resultList.Add( new AgentResult( ar ) );
                }

                log.Info( "GetLevel finished." );
                return resultList;
            }
            catch( AgentException ex )
            {
                throw new LanGuardDebugException( (LanGuardErrorCode)ex.ErrorCode, ex.HResult );
            }
        }

        public async Task<DebugSeverityLevelType> GetLevel( string agent, CancellationToken ct )
        {
            // The list form has no agent parameter, so the target is passed through this inherited
            // list, which loses any earlier destinations.
            agentDestinations.Clear();
            agentDestinations.Add( agent );

            var results = await GetLevel( ct );

            // An empty reply makes this indexer throw ArgumentOutOfRangeException, not
            // LanGuardDebugException.
            var result = results[0];
            if( !result.Succeded )
            {
                throw new LanGuardDebugException( (LanGuardErrorCode)result.ErrorCode, result.SystemErrorCode );
            }

            // The level comes back as text and is parsed as a decimal integer, then cast without a
            // range check: "2" gives the enum value 2, a string that is not a number throws
            // FormatException, and a null string converts to 0.
            return (DebugSeverityLevelType)Convert.ToInt32( result.Get<string>() );
        }

        //--------------------------------------------------------------------------------------------------------
        public async Task<List<AgentResult>> SetLevel( DebugSeverityLevelType debugSeverityLevelType, CancellationToken ct )
        {
            log.Info( "SetLevel ..." );

            try
            {
                var protoParams = new DebugSeverityLevel();
                // Convert.ToInt32 on an enum gives its underlying number, so a level whose value
                // is 3 is sent as severityLevel 3.
                protoParams.severityLevel = Convert.ToInt32( debugSeverityLevelType );
                var result = await Call<ResultsList, DebugSeverityLevel>( (ushort)OperationCode.SetLevel, protoParams, ct );

                ct.ThrowIfCancellationRequested();

                var resultList = new List<AgentResult>();

                foreach( var ar in result.agentresult )
                {
                    resultList.Add( new AgentResult( ar ) );
                }

                log.Info( "SetLevel finished." );
                return resultList;
            }
            catch( AgentException ex )
            {
                throw new LanGuardDebugException( (LanGuardErrorCode)ex.ErrorCode, ex.HResult );
            }
        }

        /// <summary>
        /// Failure throws LanGuardDebugException with no description; nothing from the payload is
        /// used.
        /// </summary>
        public async Task SetLevel( string agent, DebugSeverityLevelType debugSeverityLevelType, CancellationToken ct )
        {
            agentDestinations.Clear();
            agentDestinations.Add( agent );

            var results = await SetLevel( debugSeverityLevelType, ct );

            var result = results[0];
            if( !result.Succeded )
            {
                throw new LanGuardDebugException( (LanGuardErrorCode)result.ErrorCode, result.SystemErrorCode );
            }
        }

        //--------------------------------------------------------------------------------------------------------
        public async Task<List<AgentResult>> CollectLogs( CancellationToken ct )
        {
            log.Info( "CollectLogs ..." );

            try
            {
                var protoParams = new IntegratorLanGuard.NoParams();
                var result = await Call<ResultsList, IntegratorLanGuard.NoParams>( (ushort)OperationCode.CollectLogs, protoParams, ct );

                ct.ThrowIfCancellationRequested();
                // The finish message is logged before the results are wrapped, unlike GetLevel and
                // SetLevel.
                log.Info( "CollectLogs finished." );

                var resultList = new List<AgentResult>();

                foreach( var ar in result.agentresult )
                {
                    resultList.Add( new AgentResult( ar ) );
                }

                return resultList;
            }
            catch( AgentException ex )
            {
                throw new LanGuardDebugException( (LanGuardErrorCode)ex.ErrorCode, ex.HResult );
            }
        }

        public async Task<byte[]> CollectLogs( string agent, CancellationToken ct )
        {
            agentDestinations.Clear();
            agentDestinations.Add( agent );

            var results = await CollectLogs( ct );

            var result = results[0];
            if( !result.Succeded )
            {
                throw new LanGuardDebugException( (LanGuardErrorCode)result.ErrorCode, result.SystemErrorCode );
            }

            // The collected logs come back as the raw byte payload of the first result.
            return result.Get<byte[]>();
        }

        //--------------------------------------------------------------------------------------------------------
        private enum OperationCode
        {
            /// <summary>
            /// AgentService's OperationCode uses the same numbers 1 to 3 for different operations.
            /// </summary>
            GetLevel = 1,
            SetLevel = 2,
            CollectLogs = 3,
        }
    }

    /// <summary>
    /// Carries only the error code and system code, with no description field.
    /// </summary>
    public class LanGuardDebugException : DerivedAgentException<LanGuardErrorCode>
    {
        public LanGuardDebugException( LanGuardErrorCode errorCode, int hresult )
            : base( errorCode, hresult ) { }
    }
}
