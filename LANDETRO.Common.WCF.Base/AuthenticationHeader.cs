namespace LANDETRO.Common.WCF.Base
{
    /// <summary>
    /// The value a message inspector puts into the AuthMethod header of each request.
    /// </summary>
    public enum AuthenticationHeader
    {
        SEP_FORMS = 1,
    }
}
