using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Store.Base.Data;
using LANDETRO.SEP.WCF.Base.Elements;
using LANDETRO.SEP.WCF.Client;
using System.Web;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    /// <summary>
    /// Shared helpers for calling the back end: fault decoding, one automatic re-authentication
    /// retry, and call tracing.
    /// </summary>
    public struct SingletonManagement
    {
        // SCV cache time
        public const int SingletonCaheLifetimeMins = 2;

        // Diagnostics Category name
        private const string DiagnosticsCategory = "RemoteCommunication";

        // MARException string: DATA Access Exception (for catching respective message info in gateway)
        public const string MARExceptionString = "GFIMAR_Exception";
        public const string MARException_DataStoreCoreException = "DataStoreCoreException_CoreError";

        #region Error Handling
        /// <summary>
        /// Returns default(T), null for classes, when the fault has no detail of type T or reading
        /// it throws; callers must check for null.
        /// </summary>
        public static T GetDetailedException<T>(FaultException fe)
        {
            T detailedException = default(T);
            try
            {
                detailedException = fe.CreateMessageFault().GetDetail<T>();
            }
            catch { }

            return detailedException;
        }

        /// <summary>
        /// Returns normally only for the two authentication faults when the callback is null or
        /// reports success, meaning a retry is allowed; every other case rethrows the fault.
        /// </summary>
        public static void HandleAutoAuthExceptions(Func<bool> authenticateCallback, FaultException faultEx)
        {
            var sepEx = GetDetailedException<SEPWCFException>(faultEx);

            if (sepEx != null)
            {
                if (string.Equals(SEPWCFErrorType.TenantBackendObjectNotSet.ToString(), sepEx.Message, StringComparison.InvariantCultureIgnoreCase) ||
                    string.Equals(SEPWCFErrorType.MissingAuthenticationHeader.ToString(), sepEx.Message, StringComparison.InvariantCultureIgnoreCase))
                {
                    // A null callback still lets the retry go ahead without re-authenticating.
                    if (authenticateCallback != null && !authenticateCallback())
                    {
                        throw faultEx;
                    }
                }
                else
                {
                    throw faultEx;
                }
            }
            else
            {
                throw faultEx;
            }
        }

        /// <summary>
        /// Only the first FaultException in the aggregate is examined; the other inner exceptions
        /// are ignored.
        /// </summary>
        public static void HandleAggregateExAutoAuthExceptions(Func<bool> authenticateCallback, AggregateException aex)
        {
            // Check if any single exception is a FaultEx. If we don't find one, then it is a totally unexpected exception and we rethrow it immediately.
            var faultEx = aex.InnerExceptions.FirstOrDefault(ex => ex is FaultException);
            if (faultEx != null)
            {
                HandleAutoAuthExceptions(authenticateCallback, faultEx as FaultException);
            }
            else
            {
                throw aex;
            }
        }
        #endregion

        /// <summary>
        /// General wrapper for methods, which do not return values, but need uniform exception handling.
        /// </summary>
        public static void RemoteActionCall(Action call, Func<bool> authenticateCallback = null)
        {
            // Passes framesToSkip 2 so the logged method is this wrapper's caller, not
            // RemoteActionCall itself.
            SingletonManagement.RemoteFuncCall(() => { call(); return true; }, authenticateCallback, 2);
        }

        /// <summary>
        /// General wrapper for WCF calls, which does error handling and is capable of retrying (recreating the proxy object) the WCF operation once.
        /// </summary>
        // NOTE! There are a few frames involved here...
        // framesToSkip = 1 - It is used in Singleton methods (for the methods to get call info about parent method), which themselves are called from the Logic Layer directly.
        // framesToSkip = 2 - It is used in ActionCall because it skips it's own context and goes one level further up.
        public static T RemoteFuncCall<T>(Func<T> call, Func<bool> authenticateCallback = null, int framesToSkip = 1)
        {
            // Frame 0 after skipping is the caller's method; within a lambda or when inlined it
            // may be a generated method name rather than the public wrapper.
            var method = new System.Diagnostics.StackTrace(framesToSkip, false).GetFrames()[0].GetMethod();

            //get info on the calling function (should be the remote ASM call)
            string backEndMethod = method.DeclaringType.Name + "." + method.Name + "()";
            using (new RemoteInfo(backEndMethod))
            {
                try
                {
                    // At most two attempts. Only a FaultException that HandleAutoAuthExceptions
                    // accepts leads to a second try; other exceptions end the loop at once.
                    for (int retryCount = 0; retryCount < 2; retryCount++)
                    {
                        try
                        {
                            return call();
                        }
                        catch (FaultException faultEx)
                        {
                            // A fault on the second attempt is not sent back through
                            // re-authentication, so the callback runs at most once per call.
                            if (retryCount == 1)
                            {
                                LogError(faultEx, "Call failed {0} times.", 2);
                                throw;
                            }

                            HandleAutoAuthExceptions(authenticateCallback, faultEx);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Every failure, including a rethrown fault, is logged with the method name
                    // before it propagates, so a second-attempt fault is logged twice.
                    LogError(ex, backEndMethod);
                    throw;
                }
            }

            // Reached only if the loop ends without returning or throwing, which the retry logic
            // shown does not allow.
            LogError("Should never get to this point. Check logic.");
            return default(T);
        }

        public static void LogInfo(string infoMsg)
        {
            Trace.WriteLine("INFO: " + infoMsg, DiagnosticsCategory);
        }

        public static void LogStartCall(string remoteMethodName)
        {
            Trace.WriteLine(String.Format("INFO: {0} >>", remoteMethodName), DiagnosticsCategory);
        }

        public static void LogEndCall(string remoteMethodName)
        {
            Trace.WriteLine(String.Format("INFO: << {0} ", remoteMethodName), DiagnosticsCategory);
        }

        public static void LogError(Exception ex, string extraInfo = "", params object[] args)
        {
            if (String.IsNullOrWhiteSpace(extraInfo))
            {
                Trace.WriteLine("ERROR: Exception during backend communication, Exception: " + ex, DiagnosticsCategory);
            }
            else
            {
                // extraInfo is a format string here, so a method name with braces would throw
                // FormatException.
                Trace.WriteLine(String.Format("ERROR: Exception during backend communication, Exception: {0}, Details: {1}", ex, String.Format(extraInfo, args)), DiagnosticsCategory);
            }
        }

        public static void LogError(string extraInfo)
        {
            Trace.WriteLine("ERROR: During backend communication, Details: " + extraInfo, DiagnosticsCategory);
        }
    }
}
