namespace LANDETRO.SEP.Base.Identities
{
    using System;
    using System.Collections.Generic;
    using System.Security.Claims;
    using System.Security.Principal;

    using LANDETRO.Common.WCF.Base;

    [Serializable]
    public class SEPClaimsIdentity : ClaimsIdentity, IExpirableIdentity, IErrorIdentity
    {
        private BaseIdentity baseIdentity;

        private ExpirableIdentity expirableIdentity;

        /// <summary>
        /// Gets a value indicating whether this <see cref="SEPClaimsIdentity"/> is expired.
        /// </summary>
        public bool IsExpired
        {
            get
            {
                return this.expirableIdentity.IsExpired;
            }
        }

        /// <summary>
        /// Gets the error.
        /// </summary>
        public IError Error
        {
            get
            {
                return this.baseIdentity.Error;
            }
        }

        public SEPClaimsIdentity(SEPClaimsIdentity identity, List<Claim> claims)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SEPClaimsIdentity"/> class.
        /// </summary>
        /// <param name="error">The error.</param>
        public SEPClaimsIdentity(IError error) : this()
        {
            this.baseIdentity = new BaseIdentity(error);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SEPClaimsIdentity"/> class.
        /// </summary>
        public SEPClaimsIdentity()
        {
            this.baseIdentity = new BaseIdentity();
            this.expirableIdentity = new ExpirableIdentity();
        }

        public override void AddClaim(Claim claim)
        {
            using (WindowsIdentity windowsIdentity = WindowsIdentity.GetCurrent())
            {
                claim = new Claim(claim.Type, claim.Value, claim.ValueType, windowsIdentity.Name);
            }

            base.AddClaim(claim);
        }
    }
}
