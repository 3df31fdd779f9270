using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Dal.Repositories;

namespace LANDETRO.SEP.Core.ConfigurationService.Business
{
    /// <summary>
    /// Class that handles a list of policies and group-policies relationships.
    /// </summary>
    public class Policies : IDisposable
    {
        #region Private members
        /// <summary>
        /// This single repository serves policies, relations and the read-only group list;
        /// Dispose(bool) releases it.
        /// </summary>
        private IPolicyRepository policyRepository;

        // Log category
        private const string CAT = "ConfigurationValidation";

        #endregion

        #region Constructors

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="repo">Repository used to access the policies in the datastore.</param>
        public Policies(IPolicyRepository repo)
        {
            this.policyRepository = repo;
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="connectionString">Connection string used to open the datastore.</param>
        public Policies(string connectionString)
        {
            this.policyRepository = new PolicyRepository(connectionString);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a list with all of the available 
        /// policies in the database.
        /// </summary>
        public List<ConfigurationService.Base.Policies.Policy> PolicyList
        {
            // The list is rebuilt from the repository on each read, and there is no setter, so
            // policies change only through the update methods.
            get { return this.policyRepository.GetAllPolicies().ToList(); }
        }

        /// <summary>
        /// Gets or sets a list with all of the available 
        /// group-policy relations in the database.
        /// </summary>
        public List<GroupPolicyRelation> RelationList
        {
            get { return this.policyRepository.GetAllRelations().ToList(); }
            // Assigning sends every relation in the value to UpdateManyRelations; this path has no
            // null check, unlike UpdateRelations.
            set { this.policyRepository.UpdateManyRelations(value); }
        }

        /// <summary>
        /// Gets a list with all of the available 
        /// groups in the database.
        /// </summary>
        public List<Group> GroupList
        {
            // The groups come from the policy repository, not a group repository, so they reflect
            // what that repository stores.
            get { return this.policyRepository.GetAllGroups().ToList(); }
        }

        #endregion

        #region Methods

        #region Group-policy relation-related methods

        /// <summary>
        /// Adds a group-policy relation to the database.
        /// </summary>
        /// <param name="relation">The relation to add.</param>
        public void AddRelation(GroupPolicyRelation relation)
        {
            if (relation == null)
            {
                Logger.Warn("AddRelation: relation cannot be null", CAT);
                return;
            }
            this.policyRepository.AddRelation(relation);
        }

        /// <summary>
        /// Adds a list of group-policy relations to the database.
        /// </summary>
        /// <param name="relations">The list of relations to add.</param>
        public void AddRelations(IEnumerable<GroupPolicyRelation> relations)
        {
            if (relations == null)
            {
                Logger.Warn("AddRelations: relations cannot be null", CAT);
                return;
            }
            this.policyRepository.AddRelations(relations);
        }

        /// <summary>
        /// Finds a policy with the given GUID.
        /// </summary>
        /// <param name="policyGuid">The GUID of the policy to find.</param>
        /// <returns>The policy with the given GUID.</returns>
        public ConfigurationService.Base.Policies.Policy FindPolicyByGuid(string policyGuid)
        {
            if (String.IsNullOrEmpty(policyGuid))
            {
                Logger.Warn("FindPolicyByGuid: policyGuid must not be null or empty", CAT);
                return null;
            }
            return this.policyRepository.FindPolicyByGuid(policyGuid);
        }

        /// <summary>
        /// Finds a group-policy relation with the given GUID.
        /// </summary>
        /// <param name="relationGuid">The GUID of the relation to find.</param>
        /// <returns>The relation with the given GUID.</returns>
        public GroupPolicyRelation FindRelationByGuid(string relationGuid)
        {
            if (String.IsNullOrEmpty(relationGuid))
            {
                Logger.Warn("FindRelationByGuid: relationGuid must not be null or empty", CAT);
                return null;
            }
            return this.policyRepository.FindRelationByGuid(relationGuid);
        }

        /// <summary>
        /// Gets the group-policy relations for a specific group.
        /// </summary>
        /// <param name="groupGuid">The GUID of the group whose policies to retrieve.</param>
        /// <returns>A list with all the group-policy relations defined for the group.</returns>
        public IEnumerable<GroupPolicyRelation> GetRelationsForGroup(String groupGuid)
        {
            if (String.IsNullOrEmpty(groupGuid))
            {
                Logger.Warn("GetRelationsForGroup: relationGuid must not be null or empty", CAT);
                // An empty sequence is returned here, not null, so callers can enumerate the
                // result without checking; the log text names relationGuid, but the argument
                // checked is groupGuid.
                return Enumerable.Empty<GroupPolicyRelation>();
            }
            return this.policyRepository.GetFullRelationsForGroup(groupGuid);
        }

        /// <summary>
        /// Update policy data.
        /// </summary>
        /// <param name="policy">The policy with updated data.</param>
        public void UpdatePolicy(ConfigurationService.Base.Policies.Policy policy)
        {
            if (policy == null)
            {
                Logger.Warn("UpdatePolicy: policy cannot be null", CAT);
                return;
            }
            // The true flag is passed to the repository on every single update; UpdatePolicies
            // uses UpdateManyPolicies with no flag.
            this.policyRepository.UpdatePolicy(policy, true);
        }

        /// <summary>
        /// Update policy data.
        /// </summary>
        /// <param name="policies">The list of policies with updated data.</param>
        public void UpdatePolicies(IEnumerable<ConfigurationService.Base.Policies.Policy> policies)
        {
            if (policies == null)
            {
                Logger.Warn("UpdatePolicies: policies cannot be null", CAT);
                return;
            }

            this.policyRepository.UpdateManyPolicies(policies);
        }

        /// <summary>
        /// Update relation data.
        /// </summary>
        /// <param name="relation">The relation with updated data.</param>
        public void UpdateRelation(GroupPolicyRelation relation)
        {
            if (relation == null)
            {
                Logger.Warn("UpdateRelation: relation cannot be null", CAT);
                return;
            }
            this.policyRepository.UpdateRelation(relation, true);
        }

        /// <summary>
        /// Update relations data.
        /// </summary>
        /// <param name="relations">The list of relations with updated data.</param>
        public void UpdateRelations(IEnumerable<GroupPolicyRelation> relations)
        {
            if (relations == null)
            {
                Logger.Warn("UpdateManyRelations: policies cannot be null", CAT);
                // The log text names UpdateManyRelations and policies; it is logged from
                // UpdateRelations with the relations argument.
                return;
            }
            this.policyRepository.UpdateManyRelations(relations);
        }

        /// <summary>
        /// Gets a list of policies for the given group.
        /// </summary>
        /// <param name="groupGuid">The GUID of the group whose policies to retrieve.</param>
        /// <param name="retrieveInherited">Retrieve inherited or defined(not inherited) policies.</param>
        /// <returns>A list with all the policies defined for the group.</returns>
        public ConfigurationService.Base.Policies.Policy[] GetPoliciesForGroup(string groupGuid, bool retrieveInherited)
        {
            if (String.IsNullOrEmpty(groupGuid))
            {
                Logger.Warn("GetPoliciesForGroup: groupGuid must not be null or empty", CAT);
                return null;
            }
            // Depending on retrieveInherited, this returns either the inherited policies or only
            // those defined directly on the group.
            return this.policyRepository.FindPoliciesForGroup(groupGuid, retrieveInherited).ToArray<ConfigurationService.Base.Policies.Policy>();
        }

        /// <summary>
        /// Deletes a relation from the database, as well as all the policies added to that relation.
        /// </summary>
        /// <param name="relation">The relation to delete.</param>
        public void DeleteRelation(GroupPolicyRelation relation)
        {
            if (relation == null)
            {
                Logger.Warn("DeleteRelation: relation cannot be null", CAT);
                return;
            }

            // The lookup uses only relation.Guid, so a relation that is not stored is logged and
            // nothing is deleted, not even its policies.
            if (this.policyRepository.FindRelationByGuid(relation.Guid) == null)
            {
                Logger.Warn("DeleteRelation: Relation with GUID [{0}] was not found", CAT, relation.Guid);
                return;
            }

            // The policies are copied to a new list first, so removing them cannot change the
            // collection being walked if removal edits relation.Policies. If Policies is null, the
            // copy throws ArgumentNullException.
            List<ConfigurationService.Base.Policies.Policy> polList = new List<ConfigurationService.Base.Policies.Policy>(relation.Policies);
            polList.ForEach(policy =>
            {
                // Policies are removed before the relation. If a removal throws, the relation and
                // the remaining policies stay in place.
                policyRepository.RemovePolicy(policy);
            });

            this.policyRepository.RemoveRelation(relation);
        }
        #endregion
        #endregion

        #region IDisposable members

        /// <summary>
        /// Releases the repository used by this object.
        /// </summary>
        /// <param name="disposing">A flag indicating if we are disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.policyRepository != null)
                    this.policyRepository.Dispose();
            }
        }

        /// <summary>
        /// Implements IDisposable Dispose.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
