/*
 * Declares storage for policies and for the group-policy relations that link them to groups.
 * Groups can be queried for all their policies or for one policy family, and relations and
 * policies support single and bulk updates.
 */
using System.Collections.Generic;

using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;

namespace LANDETRO.SEP.Core.ConfigurationService.Dal.Repositories
{
    public interface IPolicyRepository    
    {
        void AddRelation(GroupPolicyRelation relation);
        void AddRelations(IEnumerable<GroupPolicyRelation> relations);
        Policy FindPolicyByGuid(string policyGuid);
        GroupPolicyRelation FindRelationByGuid(string relationGuid);
        IEnumerable<Policy> FindPoliciesForGroup(string groupGuid, bool retrieveInherited);
        IEnumerable<Policy> FindPatchManagementPoliciesForGroup(string groupGuid, bool retrieveInherited);
        IEnumerable<Policy> FindAntivirusPoliciesForGroup(string groupGuid, bool retrieveInherited);
        IEnumerable<Policy> FindAssetTrackingPoliciesForGroup(string groupGuid, bool retrieveInherited);
        IEnumerable<Policy> FindEndPointControlPoliciesForGroup(string groupGuid, bool retrieveInherited);
        IEnumerable<Policy> GetAllPolicies();
        IEnumerable<GroupPolicyRelation> GetAllRelations();
        IEnumerable<Group> GetAllGroups();
        /// <summary>
        /// Here commit defaults to true, but UpdatePolicy below has no default, so its callers must
        /// always pass the flag.
        /// </summary>
        void UpdateRelation(GroupPolicyRelation relation, bool commit = true); 
        void UpdateManyRelations(IEnumerable<GroupPolicyRelation> relations);
        void UpdatePolicy(Policy policy, bool commit);
        void UpdateManyPolicies(IEnumerable<Policy> policies);
        void RemovePolicy(Policy policy);
        /// <summary>
        /// Returns a concrete List, unlike the IEnumerable finders above, so callers can count or
        /// index the result directly.
        /// </summary>
        List<GroupPolicyRelation> GetFullRelationsForGroup(string groupGuid);
        void RemoveRelation(GroupPolicyRelation relation);
        void Dispose();
    }
}
