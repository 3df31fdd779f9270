namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// The model that represents an EC user
    /// </summary>
    public class UserModel
    {
        /// <summary>
        /// The user SID
        /// </summary>
        public string SID { get; set; }

        /// <summary>
        /// The username
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// The name of the user
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// If the current object represents an account or a group
        /// </summary>
        public bool IsGroup { get; set; }

        /// <summary>
        /// The description of the current user account
        /// </summary>
        public string UserDescription { get; set; }
    }
}
