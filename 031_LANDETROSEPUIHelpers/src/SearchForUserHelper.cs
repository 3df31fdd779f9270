/*
 * Looks up users and groups through the remote user searcher, authenticated for the current
 * context, and maps each returned User into the UI's UserModel.
 */
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.UserSearcher.Base;
using LANDETRO.SEP.UI.Models.Group.Policies;
using LANDETRO.SEP.UI.Models.Services;
using Acm = LANDETRO.SEP.Core.ControllerManager.Base;
using Cg = LANDETRO.SEP.Core.Reporting.Base;
using Ltm = LANDETRO.SEP.Core.Licensing.Base;

namespace LANDETRO.SEP.UI.Helpers
{
    public class SearchForUserHelper
    {
        public static System.Collections.Generic.List<UserModel> SearchForUser(string pattern)
        {
            // Each call gets the searcher singleton with a new authentication result, passes the
            // pattern on unchanged and converts every returned User with ConvertUser.
            return LANDETRO.SEP.UI.Gateway.Communication.RemoteUserSearcher.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).SearchForUser(pattern).ConvertAll<UserModel>(ConvertUser);
        }

        public static UserModel ConvertUser(User user)
        {
            // UserName falls back to the account Name when DisplayName is null, empty or
            // whitespace, so the UI still has a label to show.
            return new UserModel
            {
                UserName = string.IsNullOrWhiteSpace(user.DisplayName) ? user.Name : user.DisplayName,
                Name = user.Name,
                SID = user.SID,
                UserDescription = user.Description,
                IsGroup = user.IsGroup
            };
        }
    }
}
