/*
 * Reports how a proxy test ended, using the WebExceptionStatus names plus the console's aliases
 * for success and a final Unknown.
 */
namespace LANDETRO.SEP.Core.PEU.Base.Proxy
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Overall outcome of a proxy test, named after System.Net.WebExceptionStatus. OK and
    /// ProxyMatch are the console's names for Success.
    /// </summary>
    [DataContract]
    public enum SEPProxyStatus
    {
        [EnumMember]
        Success = 0,
        /// <summary>
        /// OK and ProxyMatch equal Success, so a comparison with any of the three gives the same
        /// answer, but Enum.ToString may return any of the three names for 0.
        /// </summary>
        [EnumMember]
        OK = Success,
        [EnumMember]
        ProxyMatch = Success,
        /// <summary>
        /// Numbering resumes after ProxyMatch's 0, so NameResolutionFailure is 1 and
        /// RequestProhibitedByProxy is 20, the same numbers WebExceptionStatus uses. A member
        /// inserted above would shift every later value.
        /// </summary>
        [EnumMember]
        NameResolutionFailure,
        [EnumMember]
        ConnectFailure,
        [EnumMember]
        ReceiveFailure,
        [EnumMember]
        SendFailure,
        [EnumMember]
        PipelineFailure,
        [EnumMember]
        RequestCanceled,
        [EnumMember]
        ProtocolError,
        [EnumMember]
        ConnectionClosed,
        [EnumMember]
        TrustFailure,
        [EnumMember]
        SecureChannelFailure,
        [EnumMember]
        ServerProtocolViolation,
        [EnumMember]
        KeepAliveFailure,
        [EnumMember]
        Pending,
        [EnumMember]
        Timeout,
        [EnumMember]
        ProxyNameResolutionFailure,
        [EnumMember]
        UnknownError,
        [EnumMember]
        MessageLengthLimitExceeded,
        [EnumMember]
        CacheEntryNotFound,
        [EnumMember]
        RequestProhibitedByCachePolicy,
        [EnumMember]
        RequestProhibitedByProxy,
        /// <summary>
        /// Unknown, which is 21, has no WebExceptionStatus counterpart.
        /// </summary>
        [EnumMember]
        Unknown
    }
}
