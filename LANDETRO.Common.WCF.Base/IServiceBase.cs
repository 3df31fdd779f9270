namespace LANDETRO.Common.WCF.Base
{
    /// <summary>
    /// Marks the contract of a service published by the host.
    /// </summary>
    public interface IServiceBase
    {
    }
}
