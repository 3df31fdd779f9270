/*
 * Converts between the string and integer forms of the gateway's SEPUIError and AuthResult enums,
 * so callers holding a member name can test it or turn it into a number.
 */
using LANDETRO.SEP.UI.Gateway;
using LANDETRO.SEP.UI.Gateway.Communication;
using System;

namespace LANDETRO.SEP.UI.Helpers
{
    public class EnumHelper
    {
        public static bool SEPUIErrorIsUnauthorized(string errorCode)
        {
            // The match is exact and case-sensitive, and a null errorCode throws instead of
            // returning false; AuthResultAuthenticated behaves the same way.
            return (errorCode.Equals(SEPUIError.Unauthorized.ToString()));
        }

        public static bool AuthResultAuthenticated(string result)
        {
            return (result.Equals(AuthResult.Authenticated.ToString()));
        }

        public static string AuthResultInvalid()
        {
            return AuthResult.Invalid.ToString();
        }

        public static int GetIntegerAuthResult(string result)
        {
            // Unlike the Equals checks, parsing ignores case, so "authenticated" works; a name
            // that matches no member throws ArgumentException.
            return (int)Enum.Parse(typeof(AuthResult), result, true);
        }

        public static int GetIntegerAuthResultLoginLimitExceeded()
        {
            // The login limit case maps to the LoginLimitExceeded member, so callers compare
            // against its integer value.
            return (int)AuthResult.LoginLimitExceeded;
        }

        public static int GetIntegerAuthResultInvalid()
        {
            return (int)AuthResult.Invalid;
        }
    }
}
