using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
    /// <summary>
    /// Directory user or group returned by a lookup. Setters are internal, so callers outside this
    /// assembly can only read.
    /// </summary>
    [DataContract]
    public class FoundUser
    {        /// <summary>
           /// The user name
           /// </summary>
        [DataMember]
        public string Name { get; internal set; }

        /// <summary>
        /// The display name
        /// </summary>
        [DataMember]
        public string DisplayName { get; internal set; }

        /// <summary>
        /// The description
        /// </summary>
        [DataMember]
        public string Description { get; internal set; }
        
        /// <summary>
        /// First name
        /// </summary>
        [DataMember]
        public string FirstName { get; internal set; }
        
        /// <summary>
        /// Last name
        /// </summary>
        [DataMember]
        public string LastName { get; internal set; }
        /// <summary>
        /// The Guid value.
        /// </summary>
        [DataMember]
        public string Guid { get; internal set; }

        /// <summary>
        /// The SID value.
        /// </summary>
        [DataMember]
        public string SID { get; internal set; }

        /// <summary>
        /// Gets the domain name.
        /// </summary>
        [DataMember]
        public string Domain { get; internal set; }
        
        /// <summary>
        /// Returns true if this User is actually a Group.
        /// </summary>
        [DataMember]
        public bool IsGroup { get; internal set; }

        /// <summary>
        /// Copies each field one to one. Returns null for a null input instead of throwing, so
        /// callers must check the result.
        /// </summary>
        public static FoundUser FromUserObject(AgentFramework.UserObject obj)
        {
            if (obj == null)
                return null;

            return new FoundUser()
            {
                Name = obj.Name,
                DisplayName = obj.DisplayName,
                Description = obj.Description,
                FirstName = obj.FirstName,
                LastName = obj.LastName,
                Guid = obj.Guid,
                SID = obj.SID,
                Domain = obj.Domain,
                IsGroup = obj.IsGroup
            };
        }
    }
}
