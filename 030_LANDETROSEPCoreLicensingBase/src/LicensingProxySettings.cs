/*
 * Carries the proxy connection values that the ValidateUser overloads of ILicensingInfo take; the
 * properties are plain and settable, with no checks or defaults beyond the language's own.
 */
namespace LANDETRO.SEP.Core.Licensing.Base
{
    public class LicensingProxySettings
    {
        public bool UseProxy
        {
            get; set;
        }

        public bool RequiresAuth
        {
            get; set;
        }

        public string ServerAddress
        {
            get; set;
        }

        public int ServerPort
        {
            get; set;
        }

        public string Username
        {
            get; set;
        }

        public string Password
        {
            get; set;
        }
    }
}
