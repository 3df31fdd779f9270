namespace LANDETRO.SEP.Core.PEU.Base.Proxy
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The HTTP status a failed proxy test ended with; members carry the numbers and names of
    /// System.Net.HttpStatusCode, so a status is matched by name.
    /// </summary>
    [DataContract]
    public enum SEPProxyStatusCode
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        MultipleChoices = 300,
        [EnumMember]
        Found = 302,
        [EnumMember]
        SeeOther = 303,
        [EnumMember]
        TemporaryRedirect = 307
    }
}
