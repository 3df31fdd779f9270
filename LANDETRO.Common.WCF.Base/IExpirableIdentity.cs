namespace LANDETRO.Common.WCF.Base
{
    /// <summary>
    /// An identity that stops being valid some time after it was made.
    /// </summary>
    public interface IExpirableIdentity
    {
        bool IsExpired { get; }
    }
}
