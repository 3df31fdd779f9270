/*
 * Checks two gateway helpers without running any service. The first is
 * RemoteSecurityException.ThrowSecurityException, which turns authentication faults into a
 * RemoteSecurityException carrying an AuthResult or a SecurityErrorType. The second is
 * SingletonManagement.RemoteFuncCall, which runs a remote call and, on a
 * MissingAuthenticationHeader fault, signs in through the given function and calls again. Counters
 * captured by the lambdas record how often each delegate ran.
 */
using System;
using System.ServiceModel;
using LANDETRO.SEP.Core.Authentication.Base;
using LANDETRO.SEP.UI.Gateway.Communication;
using LANDETRO.SEP.WCF.Base.Elements;
using Xunit;

namespace WebConsole.Tests
{
    public class GatewayTests
    {
        [Fact]
        public void SignInFaultsOfTheAuthenticationServiceBecomeSignInResults()
        {
            var conflict = Assert.Throws<RemoteSecurityException>(() =>
                RemoteSecurityException.ThrowSecurityException(new SEPCoreAuthenticationException(SEPCoreErrorType.PasswordHistConflict)));
            Assert.Equal(AuthResult.PasswordHistConflict, conflict.GetAuthResult());

            var identity = Assert.Throws<RemoteSecurityException>(() =>
                RemoteSecurityException.ThrowSecurityException(new SEPCoreAuthenticationException(SEPCoreErrorType.SEPIdentityExpected)));
            Assert.Equal(SecurityErrorType.SEPIdentityExpected, identity.ErrorType);

            var unknown = Assert.Throws<RemoteSecurityException>(() =>
                RemoteSecurityException.ThrowSecurityException(new SEPCoreAuthenticationException(SEPCoreErrorType.Unknown)));
            // An Unknown error type becomes the generic Invalid result.
            Assert.Equal(AuthResult.Invalid, unknown.GetAuthResult());

            var other = new SEPCoreAuthenticationException("SomethingElse");
            // An exception built from a message instead of an error type is thrown back as the
            // same instance.
            Assert.Same(other, Assert.Throws<SEPCoreAuthenticationException>(() => RemoteSecurityException.ThrowSecurityException(other)));
        }

        [Fact]
        public void ACallRefusedForMissingAuthenticationIsRetriedOnceAfterSigningInAgain()
        {
            int calls = 0, signIns = 0;
            string result = SingletonManagement.RemoteFuncCall(() =>
            {
                // The post-increment makes the first call see 0 and throw, and the second see 1
                // and return, so calls ends at 2.
                if (calls++ == 0)
                {
                    throw new FaultException<SEPWCFException>(new SEPWCFException(SEPWCFErrorType.MissingAuthenticationHeader));
                }
                return "done";
            }, () => { signIns++; return true; });

            Assert.Equal("done", result);
            Assert.Equal(2, calls);
            // One sign-in happens between the refused call and the retry.
            Assert.Equal(1, signIns);
        }

        [Fact]
        public void OtherFaultsAndAFailedSignInAreNotRetried()
        {
            int calls = 0;
            // UserLockedOut is not retried even though the sign-in function would succeed, so the
            // fault reaches the caller after one call.
            Assert.Throws<FaultException<SEPWCFException>>(() => SingletonManagement.RemoteFuncCall<string>(() =>
            {
                calls++;
                throw new FaultException<SEPWCFException>(new SEPWCFException(SEPWCFErrorType.UserLockedOut));
            }, () => true));
            Assert.Equal(1, calls);

            calls = 0;
            // TenantBackendObjectNotSet, with a sign-in function that returns false, still ends
            // after a single call.
            Assert.Throws<FaultException<SEPWCFException>>(() => SingletonManagement.RemoteFuncCall<string>(() =>
            {
                calls++;
                throw new FaultException<SEPWCFException>(new SEPWCFException(SEPWCFErrorType.TenantBackendObjectNotSet));
            }, () => false));
            Assert.Equal(1, calls);
        }
    }
}
