/*
 * Carries a SecurityErrorType describing a security failure. The two static translators compare an
 * SEP exception's message with error type names and throw a RemoteSecurityException with the
 * matching type, or rethrow the original exception when nothing matches. GetAuthResult then
 * reduces the error type to an AuthResult.
 */
using System;
using LANDETRO.SEP.Core.Authentication.Base;
using LANDETRO.SEP.WCF.Base.Elements;
using LANDETRO.SEP.WCF.Client;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    public class RemoteSecurityException : Exception
    {
        /// <summary>
        /// A public field, set by object initializers at each throw site here; it stays Unknown
        /// when none is given.
        /// </summary>
        public SecurityErrorType ErrorType = SecurityErrorType.Unknown;

        /// <summary>
        /// Always throws. The comparison is exact and case-sensitive against the enum name: message
        /// "PasswordHistConflict" yields ErrorType PasswordHistConflict, while
        /// "passwordhistconflict" falls through.
        /// </summary>
        public static void ThrowSecurityException(SEPCoreAuthenticationException sepEx)
        {
            string message = sepEx.Message;
            if (message.Equals(SEPCoreErrorType.Unknown.ToString()))
            {
                throw new RemoteSecurityException() { ErrorType = SecurityErrorType.Unknown };
            }
            else if (message.Equals(SEPCoreErrorType.PasswordHistConflict.ToString()))
            {
                throw new RemoteSecurityException() { ErrorType = SecurityErrorType.PasswordHistConflict };
            }
            else if (message.Equals(SEPCoreErrorType.SEPIdentityExpected.ToString()))
            {
                throw new RemoteSecurityException() { ErrorType = SecurityErrorType.SEPIdentityExpected };
            }
            // Unmatched messages rethrow the SEP exception itself, so callers may see either
            // exception type.
            throw sepEx;
        }

        /// <summary>
        /// Same scheme for WCF error names, where some map to differently named types: Unspecified
        /// becomes Unknown and UserLockedOut becomes LockedOut.
        /// </summary>
        public static void ThrowSecurityException(SEPWCFException sepEx)
        {
            string message = sepEx.Message;

            if (message.Equals(SEPWCFErrorType.Unspecified.ToString()))
            {
                throw new RemoteSecurityException() { ErrorType = SecurityErrorType.Unknown };
            }
            else if (message.Equals(SEPWCFErrorType.IncorrectUsernameOrPassword.ToString()))
            {
                throw new RemoteSecurityException() { ErrorType = SecurityErrorType.IncorrectUsernameOrPassword };
            }
            else if (message.Equals(SEPWCFErrorType.PasswordExpired.ToString()))
            {
                throw new RemoteSecurityException() { ErrorType = SecurityErrorType.PasswordExpired };
            }
            else if (message.Equals(SEPWCFErrorType.UserLockedOut.ToString()))
            {
                throw new RemoteSecurityException() { ErrorType = SecurityErrorType.LockedOut };
            }
            else if (message.Equals(SEPWCFErrorType.UserPasswordMustBeChanged.ToString()))
            {
                throw new RemoteSecurityException() { ErrorType = SecurityErrorType.PasswordMustBeChanged };
            }
            else if (message.Equals(SEPWCFErrorType.AnUnhandledExceptionHasOccurred.ToString()))
            {
                throw new RemoteSecurityException() { ErrorType = SecurityErrorType.Unhandled };
            }
            else if (message.Equals(SEPWCFErrorType.TenantNotFound.ToString()))
            {
                throw new RemoteSecurityException() { ErrorType = SecurityErrorType.TenantNotFound };
            }
            else if (message.Equals(SEPWCFErrorType.NotSuperUser.ToString()))
            {
                throw new RemoteSecurityException() { ErrorType = SecurityErrorType.NotSuperUser };
            }
            else if (message.Equals(SEPWCFErrorType.NotSystem.ToString()))
            {
                throw new RemoteSecurityException() { ErrorType = SecurityErrorType.NotSystem };
            }
            throw sepEx;
        }

        /// <summary>
        /// Only four error types get a specific result; every other type, including
        /// IncorrectUsernameOrPassword and Unknown, maps to Invalid.
        /// </summary>
        public AuthResult GetAuthResult()
        {
            switch (ErrorType)
            {
                case SecurityErrorType.PasswordMustBeChanged:
                    return AuthResult.UserPasswordMustBeChanged;
                case SecurityErrorType.LockedOut:
                    return AuthResult.UserLockedOut;
                case SecurityErrorType.PasswordHistConflict:
                    return AuthResult.PasswordHistConflict;
                case SecurityErrorType.PasswordExpired:
                    return AuthResult.PasswordExpired;
                default:
                    return AuthResult.Invalid;
            }
        }


    }
}
