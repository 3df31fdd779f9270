namespace LANDETRO.SEP.Core.UserSearcher.Base
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading.Tasks;

    /// <summary>
    /// Searches the directories of all connected controllers for users and groups.
    /// </summary>
    [ServiceContract]
    public interface IUserSearcher
    {
        /// <summary>
        /// The users and groups whose name or display name matches the pattern ('*' is a wildcard),
        /// each one once.
        /// </summary>
        [OperationContract]
        Task<List<User>> SearchForUser(string searchPattern);
    }
}
