namespace Directory.Tests
{
    using System.Collections.Generic;

    using LANDETRO.SEP.Core.DirectoryManagement;
    using LANDETRO.SEP.Core.DirectoryManagement.Base.Data;
    using Xunit;

    public class DirectoryManagementTests
    {
        /// <summary>
        /// A user listed by name (not as a group) matches in any letter case, only in its own
        /// tenant; no name or no list matches nothing, without asking the directory.
        /// </summary>
        [Fact]
        public void UserListedByNameMatchesInItsTenantOnly()
        {
            var management = new DirectoryManagement();
            var listed = new List<GroupUserModel> { new GroupUserModel { Name = "jdoe", IsGroup = false, TenantName = "sep" } };

            Assert.True(management.DoesUserExistsInGroups("JDoe", listed, "sep"));
            Assert.False(management.DoesUserExistsInGroups("jdoe", listed, "other"));
            Assert.False(management.DoesUserExistsInGroups("aadmin", listed, "sep"));
            Assert.False(management.DoesUserExistsInGroups(" ", listed, "sep"));
            Assert.False(management.DoesUserExistsInGroups("jdoe", new List<GroupUserModel>(), "sep"));
        }
    }
}
