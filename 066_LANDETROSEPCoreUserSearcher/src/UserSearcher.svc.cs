/*
 * Searches for users matching a pattern on every controller the controller manager reports as
 * connected, and returns one combined list. SearchForUser opens a per-call client with the shared
 * controllerCallback field and reads the concentrator-to-controllers map. It starts one search per
 * controller, waits for all of them, then passes each reply to Merge, which keeps only the first
 * user seen for each Guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;

using LANDETRO.Common.WCF.Base;

using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.UserSearcher.Base;
using LANDETRO.SEP.WCF.Client;

using LANDETRO.Common.Utilities;

namespace LANDETRO.SEP.Core.UserSearcher
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Integration code")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Has to stay undisposed, otherwise controller will invoke Dispose on controllerCallback")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Need to make sure it's undisposed")]
    public class UserSearcher : WCFServiceBase, IUserSearcher, IDisposable
    {
        /// <summary>
        /// Log category passed to every Logger.Info call in this class.
        /// </summary>
        private const string CAT = "UserSearcher";
        public async Task<List<User>> SearchForUser(string searchPattern)
        {
            LANDETRO.Common.Utilities.Logger.Info("+++SearchForUser(). pattern: {0}", CAT, searchPattern);
            List<User> result = new List<User>();

            // PerCall lifetime: this client is created per search; the controller manager's duplex
            // service takes System callers only, so the search asks it as System.
            SEPClient<IControllerManager, SEPFormsInspector> client = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback, Authentication.System, ClientLifeTime.PerCall);

            // Get the list of all the conected controllers.
            Dictionary<string, List<ControllerInfo>> controller = client.Client.ConnectedConcentrators;
            // Every search task is created inside the loops before any is awaited, so the
            // per-controller searches can run concurrently.
            List<Task<List<FoundUser>>> searchers = new List<Task<List<FoundUser>>>();
            foreach (string concentrator in controller.Keys)
            {
                foreach (var ctrl in controller[concentrator])
                {
                    // Each controller under each concentrator gets its own call, addressed by that
                    // controller's Guid, so a concentrator with three controllers adds three
                    // tasks.
                    searchers.Add(client.Client.SearchForUser(searchPattern, 0, ctrl.Guid));
                }
            }
            // If any search task faults or is cancelled, this await throws, and no partial result
            // is returned.
            await Task.WhenAll(searchers.ToArray());

            // Every task has already completed here, so reading Result does not block. Replies
            // merge in the order the tasks were added, so the earliest controller wins when a Guid
            // repeats.
            foreach (var task in searchers)
            {
                Merge(result, task.Result);
            }

            LANDETRO.Common.Utilities.Logger.Info("---SearchForUser(). pattern: {0}. Total results: {1}", CAT, searchPattern, result.Count);
            return result;
        }

        /// <summary>
        /// Deduplicates by Guid with a linear Exists scan over the growing result. For example,
        /// replies [g1, g2] then [g2, g3] give [g1, g2, g3], and g2 keeps the first reply's field
        /// values.
        /// </summary>
        private void Merge(List<User> result, List<FoundUser> foundUsers)
        {
            foreach (var user in foundUsers)
            {
                // The list grows as users are added, so a Guid repeated within one reply is also
                // added only once.
                if (!result.Exists(x => x.Guid == user.Guid))
                {
                    LANDETRO.Common.Utilities.Logger.Info("----------------------", CAT);
                    LANDETRO.Common.Utilities.Logger.Info("Unique user found:", CAT);
                    LANDETRO.Common.Utilities.Logger.Info("Name:      {0}", CAT, user.Name);
                    LANDETRO.Common.Utilities.Logger.Info("FirstName: {0}", CAT, user.FirstName);
                    LANDETRO.Common.Utilities.Logger.Info("LastName:  {0}", CAT, user.LastName);
                    LANDETRO.Common.Utilities.Logger.Info("IsGroup:   {0}", CAT, user.IsGroup);
                    LANDETRO.Common.Utilities.Logger.Info("Domain:    {0}", CAT, user.Domain);
                    LANDETRO.Common.Utilities.Logger.Info("SID:       {0}", CAT, user.SID);
                    LANDETRO.Common.Utilities.Logger.Info("Guid:      {0}", CAT, user.Guid);

                    result.Add(
                        new User()
                            {
                                Name = user.Name,
                                DisplayName = user.DisplayName,
                                Description = user.Description,
                                FirstName = user.FirstName,
                                Guid = user.Guid,
                                SID = user.SID,
                                Domain = user.Domain,
                                IsGroup = user.IsGroup,
                            }
                    );

                }
            }
        }
        /// <summary>
        /// One callback instance is created with the service and shared by the client built on each
        /// search.
        /// </summary>
        ControllerCallback controllerCallback = new ControllerCallback(null, null, null);

        public void Dispose()
        {
            //Nothing //just making sure that ControllerCallback won't dispose us
        }

    }
}
