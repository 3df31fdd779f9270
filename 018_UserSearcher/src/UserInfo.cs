/*
 * Holds one directory user or group as plain strings plus an IsGroup flag. The setters are
 * internal, so only this assembly's conversion and search code fills it.
 */
namespace UserSearcher
{
    public class UserInfo
    {
        #region Properties
        public string Name { get; internal set; }            

        public string DisplayName { get; internal set; }

        public string Description { get; internal set; }

        public string FirstName { get; internal set; }

        public string LastName { get; internal set; }

        public string Guid { get; internal set; }

        public string SID { get; internal set; }

        public string Domain { get; internal set; }

        public bool IsGroup { get; internal set; }
        #endregion
    }
}
