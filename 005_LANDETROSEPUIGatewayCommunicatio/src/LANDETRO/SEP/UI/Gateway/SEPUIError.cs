/*
 * Error kinds for the UI gateway, valued zero through five in declaration order.
 */
namespace LANDETRO.SEP.UI.Gateway
{
    public enum SEPUIError
    {
        Unknown,
        JobAlreadyExists,
        JobValidityCheckFailed,
        DataNotFound,
        Unauthorized,
        JobNotFound
    }
}   
