namespace LANDETRO.Common.WCF.Base
{
    using System;

    /// <summary>
    /// The error part of an identity: null while the authentication succeeded.
    /// </summary>
    [Serializable]
    public class BaseIdentity
    {
        private readonly IError error;

        public BaseIdentity()
        {
        }

        public BaseIdentity(IError error)
        {
            this.error = error;
        }

        public IError Error
        {
            get { return error; }
        }
    }
}
