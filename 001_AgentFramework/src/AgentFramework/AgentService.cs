/*
 * Sends scan, agent update, patch remediation and patch uninstall requests through the inherited
 * Call and turns each ResultsList reply into AgentResult objects. Each operation has a list form
 * and a single-agent form. The list form returns one AgentResult per reply entry. The single-agent
 * form first replaces the inherited agentDestinations with one agent, then runs the request and
 * throws when that result reports failure. Scan and Update rethrow an AgentException from Call as
 * their own exception type, while the patch operations require exactly one result. Failures
 * surface as exceptions carrying a LanGuardErrorCode and a system code, and all but
 * UpdateException also carry a text description.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using IntegratorController;
using System.Net.Sockets;
using System.IO;

namespace AgentFramework
{    
    [ServiceId(9)]
    [CommunicationId(LanGuardCommon.LanGuardAgentCommId)]
    public class AgentService : ForwardService
    {        
        private Log log = new Log("LanGuardComm.AgentService");

        //--------------------------------------------------------------------------------------------------------
        public AgentService( ICommunicationServer server ) : base( server )
        {
            
        }

        #region Scanning
        //--------------------------------------------------------------------------------------------------------
        public async Task<List<AgentResult>> Scan( string profile, CancellationToken ct )
        {
            try 
            {
                log.Info("Scan computers");
                var protoParams = new IntegratorLanGuard.ScanParameters();
                protoParams.profile = profile;
                
                // The OperationCode value is cast to ushort to select the operation, with
                // ResultsList as the reply type and ScanParameters as the request type.
                var scanningResult = await Call<ResultsList, IntegratorLanGuard.ScanParameters>( (ushort) OperationCode.Scan, protoParams, ct );

                // Checking the token again after the await means a cancellation that arrives while
                // the reply comes in still ends with OperationCanceledException instead of
                // returning results.
                ct.ThrowIfCancellationRequested();

                log.Info("Scanning finished.");
                return ExtractAgentResultList( scanningResult );
            } 
            catch( AgentException ex )
            {
                // Only AgentException is translated here; other exceptions, including
                // cancellation, pass through unchanged, and the exception's HResult is kept as the
                // system code.
                throw new ScanException( (LanGuardErrorCode) ex.ErrorCode, ex.HResult );
            }
        }
            
        public async Task<byte[]> Scan( string agent, string profile, CancellationToken ct )
        {
            // The list form takes no agent argument, so this inherited state is the only way the
            // target reaches it; any destinations set earlier are discarded.
            agentDestinations.Clear();
            agentDestinations.Add( agent );

            var results = await Scan( profile, ct );
            // Only the first result is read; an empty reply makes the indexer throw
            // ArgumentOutOfRangeException, which is not converted to ScanException.
            var result = results[0];
            if( !result.Succeded )
            {
                // On failure the result's payload is read as text and becomes the exception's
                // description.
                throw new ScanException( (LanGuardErrorCode) result.ErrorCode, result.SystemErrorCode, result.Get<string>() );
            }

            // On success the same payload is read as bytes, so one result carries text when it
            // fails and binary data when it succeeds.
            return result.Get<byte[]>(); 
        }
        #endregion

        #region Installation
        //--------------------------------------------------------------------------------------------------------
        public async Task<List<AgentResult>> Update( CancellationToken ct )
        {
            try 
            {
                log.Info("Update LanGuard agent.");
                // NoParams is an empty message, so the operation code alone says what to do.
                var updateResult = await Call<ResultsList, IntegratorLanGuard.NoParams>( (ushort)OperationCode.Update, new IntegratorLanGuard.NoParams(), ct );

                ct.ThrowIfCancellationRequested();

                log.Info("Update finished.");
                return ExtractAgentResultList( updateResult );
            } 
            catch( AgentException ex )
            {
                throw new UpdateException( (LanGuardErrorCode) ex.ErrorCode, ex.HResult );
            }
        }

        
        /// <summary>
        /// Unlike Scan, a failure gives no description, because UpdateException's constructor takes
        /// none.
        /// </summary>
        public async Task Update( string agent, CancellationToken ct )
        {
            agentDestinations.Clear();
            agentDestinations.Add( agent );

            var results = await Update( ct );
            var result = results[0];
            if( !result.Succeded )
            {
                throw new UpdateException( (LanGuardErrorCode) result.ErrorCode, result.SystemErrorCode );
            }
        }

        public async Task RemediatePatches( string agent, List<string> fileDigests, CancellationToken ct )
        {
            agentDestinations.Clear();
            agentDestinations.Add( agent );
            log.Info("Remediate missing patches");

            // This check runs after agentDestinations has already been set, so a rejected call
            // still leaves that agent as the destination; the reported code is E_INVALIDARG.
            if( fileDigests.Count == 0 )
            {
                log.Error("File digests list is empty.");
                throw new RemediationException( LanGuardErrorCode.UnknownError, (int) HResult.E_INVALIDARG );
            }

            var updatePatchesParams = new IntegratorLanGuard.UpdatePatchesParameters();
            // Digests are copied in order and duplicates are kept.
            foreach( var f in fileDigests )
            {
                updatePatchesParams.fileDigests.Add( f );
            }
            // There is no AgentException handler in this method, so a failure inside Call reaches
            // the caller as AgentException, not RemediationException.
            var remediationResult = await Call<ResultsList, IntegratorLanGuard.UpdatePatchesParameters>( (ushort) OperationCode.RemediatePatches, updatePatchesParams, ct );

            ct.ThrowIfCancellationRequested();

            log.Info("Remediation finished.");
            // unmarshal results
            var resultList = ExtractAgentResultList( remediationResult );
            // With one destination exactly one result is expected; zero or several results are
            // both reported as E_FAIL.
            if( resultList.Count != 1 )
            {
                log.Error("Invalid remediation response received.");
                throw new RemediationException( LanGuardErrorCode.UnknownError, (int) HResult.E_FAIL );
            }

            var result = resultList[0];
            if( !result.Succeded )
            {
                throw new RemediationException( (LanGuardErrorCode) result.ErrorCode, result.SystemErrorCode, result.Get<string>() );
            }
        }

        /// <summary>
        /// Follows RemediatePatches step for step, but with its own operation code and exception
        /// type, reusing UpdatePatchesParameters as the request.
        /// </summary>
        public async Task UninstallPatches( string agent, List<string> fileDigests, CancellationToken ct )
        {
            agentDestinations.Clear();
            agentDestinations.Add( agent );
            log.Info("Uninstalling patches");

            if( fileDigests.Count == 0 )
            {
                log.Error("File digests list is empty.");
                throw new UninstallPatchesException( LanGuardErrorCode.UnknownError, (int) HResult.E_INVALIDARG );
            }

            var updatePatchesParams = new IntegratorLanGuard.UpdatePatchesParameters();
            foreach( var f in fileDigests )
            {
                updatePatchesParams.fileDigests.Add( f );
            }
            var result = await Call<ResultsList, IntegratorLanGuard.UpdatePatchesParameters>( (ushort) OperationCode.UninstallPatches, updatePatchesParams, ct );

            log.Info("Uninstall patches finished.");

            // unmarshal results
            var resultList = ExtractAgentResultList( result );
            if( resultList.Count != 1 )
            {
                log.Error("Invalid uninstall patches response received.");
                throw new UninstallPatchesException( LanGuardErrorCode.UnknownError, (int) HResult.E_FAIL );
            }
            var getResult = resultList[0];
            if( !getResult.Succeded )
            {
                throw new UninstallPatchesException( (LanGuardErrorCode) getResult.ErrorCode, getResult.SystemErrorCode, getResult.Get<string>() );
            }
        }
        #endregion

        #region Operation codes enum
        /// <summary>
        /// Each value is cast to ushort and passed as Call's first argument, so changing a number
        /// changes what is sent for that operation.
        /// </summary>
        private enum OperationCode
        {
            Scan = 1,
            Update = 2,
            RemediatePatches = 3,
            UninstallPatches = 4
        }
        #endregion

        /// <summary>
        /// Wraps each protobuf entry in an AgentResult, keeping the reply's order; an empty reply
        /// gives an empty list.
        /// </summary>
        private static List<AgentResult> ExtractAgentResultList( ResultsList protoResult )
        {
            var result = new List<AgentResult>(); 

            foreach( var ar in protoResult.agentresult )
            {
                result.Add( new AgentResult( ar ) ); 
            }

            return result;
        }        
    }

    #region Scanning, installation
    public class ScanException : BasicLanGuardException
    {
        public ScanException( LanGuardErrorCode errorCode, int hresult, string errorDescription = "" )
            : base( errorCode, hresult, errorDescription ) { }
    }
    #endregion

    #region Installation
    public class UpdateException : DerivedAgentException<LanGuardErrorCode>
    {
        public UpdateException( LanGuardErrorCode errorCode, int hresult )
            : base( errorCode, hresult ) { }
    }

    public class RemediationException : BasicLanGuardException
    {
        public RemediationException( LanGuardErrorCode errorCode, int hresult, string errorDescription = "" )
            : base( errorCode, hresult, errorDescription ) { }
    }

    public class UninstallPatchesException : BasicLanGuardException
    {
        public UninstallPatchesException( LanGuardErrorCode errorCode, int hresult, string errorDescription = "" )
            : base( errorCode, hresult, errorDescription ) { }
    }
    #endregion

    #region Common exceptions
    /// <summary>
    /// Base for the exceptions that carry a text description next to the error code and system
    /// code; the description defaults to an empty string.
    /// </summary>
    public class BasicLanGuardException : DerivedAgentException<LanGuardErrorCode>
    {
        public string ErrorDescription { get { return errorDescription; } }
        protected string errorDescription;

        public BasicLanGuardException( LanGuardErrorCode errorCode, int hresult, string errorDescription = "" )
            : base( errorCode, hresult )
        {
            this.errorDescription = errorDescription;
        }
    }
    #endregion
}
