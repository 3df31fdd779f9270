namespace LANDETRO.Common.WCF.Base
{
    /// <summary>
    /// An identity that may carry the error of a failed authentication.
    /// </summary>
    public interface IErrorIdentity
    {
        IError Error { get; }
    }
}
