namespace LANDETRO.Common.WCF.Base
{
    using System;

    /// <summary>
    /// The expiry part of an identity: it expires a fixed time after it was made, after which the
    /// client has to authenticate again.
    /// </summary>
    [Serializable]
    public class ExpirableIdentity
    {
        /// <summary>
        /// How long an identity stays valid.
        /// </summary>
        private static readonly TimeSpan Lifetime = TimeSpan.FromMinutes(20);

        private readonly DateTime createdUtc;

        public ExpirableIdentity()
        {
            createdUtc = DateTime.UtcNow;
        }

        public bool IsExpired
        {
            get { return DateTime.UtcNow - createdUtc > Lifetime; }
        }
    }
}
