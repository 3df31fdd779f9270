namespace LANDETRO.Common.WCF.Base
{
    /// <summary>
    /// An error carried by an identity whose authentication failed.
    /// </summary>
    public interface IError
    {
        string FailureReason { get; }
    }
}
