/*
 * Client side of the controller's directory search. SearchForUser packs a pattern and a result
 * limit into UserSearchParameters, calls method 1 of service 6 and returns the users list from
 * UserSearchResult. An AgentException from the call is rethrown as ControllerException with the
 * same numbers, and other exceptions pass through. UserObject carries each hit's names,
 * identifiers, domain and whether it is a group.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using ProtoBuf;

namespace AgentFramework
{
    /// <summary>
    /// A directory user or group the controller found.
    /// </summary>
    [ProtoContract(Name = @"UserObject")]
    [Serializable]
    public class UserObject
    {
        /// <summary>
        /// Every string starts as "" to match its DefaultValue, so empty fields are not sent and
        /// missing ones read back as "" rather than null.
        /// </summary>
        [ProtoMember(1, IsRequired = false), DefaultValue("")]
        public string Name { get; set; } = "";
        [ProtoMember(2, IsRequired = false), DefaultValue("")]
        public string DisplayName { get; set; } = "";
        [ProtoMember(3, IsRequired = false), DefaultValue("")]
        public string Description { get; set; } = "";
        [ProtoMember(4, IsRequired = false), DefaultValue("")]
        public string FirstName { get; set; } = "";
        [ProtoMember(5, IsRequired = false), DefaultValue("")]
        public string LastName { get; set; } = "";
        /// <summary>
        /// This property holds the identifier as text, not as a System.Guid value, so parse it if a
        /// Guid is needed.
        /// </summary>
        [ProtoMember(6, IsRequired = false), DefaultValue("")]
        public string Guid { get; set; } = "";
        [ProtoMember(7, IsRequired = false), DefaultValue("")]
        public string SID { get; set; } = "";
        [ProtoMember(8, IsRequired = false), DefaultValue("")]
        public string Domain { get; set; } = "";
        [ProtoMember(9, IsRequired = false), DefaultValue(false)]
        public bool IsGroup { get; set; }
    }

    [ProtoContract(Name = @"UserSearchParameters")]
    [Serializable]
    public class UserSearchParameters
    {
        [ProtoMember(1, IsRequired = false, Name = @"pattern"), DefaultValue("")]
        public string pattern = "";
        /// <summary>
        /// A limit of 0 is the default and is left off the wire, so the controller sees the same
        /// thing as an unset limit.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"maxResults", DataFormat = DataFormat.TwosComplement), DefaultValue(0)]
        public int maxResults;
    }

    [ProtoContract(Name = @"UserSearchResult")]
    [Serializable]
    public class UserSearchResult
    {
        [ProtoMember(1, Name = @"users")]
        public List<UserObject> users = new List<UserObject>();
    }

    /// <summary>
    /// Directory search run by the controller (Destination) in its domain.
    /// </summary>
    [ServiceId(6)]
    [CommunicationId(0)]
    public class UserSearchService : DuplexHttpService
    {
        public UserSearchService(ICommunicationServer server)
            : base(server)
        {
        }

        public async Task<List<UserObject>> SearchForUser(string searchPattern, int maxResults, CancellationToken ct)
        {
            try
            {
                // The method id 1 is a literal here because this service defines no operation
                // enum.
                var result = await Call<UserSearchResult, UserSearchParameters>(1, new UserSearchParameters() { pattern = searchPattern, maxResults = maxResults }, ct);
                return result.users;
            }
            catch (AgentException ex)
            {
                throw new ControllerException((ControllerErrorCode)ex.ErrorCode, ex.HResult);
            }
        }
    }
}
