namespace LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects
{
    [System.Runtime.Serialization.DataContractAttribute]
    public class CSObject
    {
        #region Members

        [System.Runtime.Serialization.DataMemberAttribute]
        public string TenantName { get; set; }

        #endregion Members

        #region Methods

        /// <summary>
        /// Performs a read security verification over the current object.
        /// </summary>
        /// <returns>The current object if the current principal is in the System role, 
        /// otherwise null.</returns>
        public virtual CSObject ApplyReadSecurity()
        {
            // Depends on the principal set on the current thread; a request thread without one set
            // does not pass this check.
            if (System.Threading.Thread.CurrentPrincipal.IsInRole("System"))
            {
                return this;
            }

            // Callers get null, not an exception, on a failed check and must test for it.
            return null;
        }

        /// <summary>
        /// Performs a write security verification over the current object.
        /// </summary>
        /// <returns>The current object if the current principal is in the System role, 
        /// otherwise null.</returns>
        public virtual CSObject ApplyWriteSecurity()
        {
            // Uses the same System role check as reads, so read and write access are always
            // granted together.
            if (System.Threading.Thread.CurrentPrincipal.IsInRole("System"))
            {
                return this;
            }

            return null;
        }

        #endregion Methods
    }
}
