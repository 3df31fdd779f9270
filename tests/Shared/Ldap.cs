namespace Tests.Shared
{
    using System;

    using static TestEnvironment;

    /// <summary>
    /// The directory that stands in for the domain (scripts/ldap.sh): started when it does not
    /// answer, on SEP_LDAP_PORT (3890 by default) of 127.0.0.1.
    /// </summary>
    public static class Ldap
    {
        private static readonly Lazy<string> Started = new Lazy<string>(Start);

        public const string NamingContext = "dc=sep,dc=test";

        /// <summary>
        /// The tenant LDAP URL of the directory, "LDAP://127.0.0.1:port".
        /// </summary>
        public static string Url
        {
            get { return Started.Value; }
        }

        private static string Start()
        {
            string port = Setting("SEP_LDAP_PORT", "3890");

            // A directory these tests started is stopped when they end.
            if (!Answers(port))
            {
                Run("scripts/ldap.sh", string.Empty, "SEP_LDAP_PORT", port);
                EventHandler stop = (sender, e) => Run("scripts/ldap.sh", "stop", "SEP_LDAP_PORT", port);
                AppDomain.CurrentDomain.DomainUnload += stop;
                AppDomain.CurrentDomain.ProcessExit += stop;
            }

            return "LDAP://127.0.0.1:" + port;
        }
    }
}
