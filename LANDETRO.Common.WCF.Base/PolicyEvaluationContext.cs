/*
 * Records what an authorization policy leaves while it is evaluated for one request: the claim
 * sets it adds, and named properties from which HeaderAuthenticationBehavior.BeforeInvoke reads
 * the "Principal". Expiration times are ignored.
 */
namespace LANDETRO.Common.WCF.Base
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IdentityModel.Claims;
    using System.IdentityModel.Policy;

    /// <summary>
    /// The evaluation context an authorization policy of a published service is evaluated in, one
    /// a request.
    /// </summary>
    internal class PolicyEvaluationContext : EvaluationContext
    {
        private readonly List<ClaimSet> claimSets = new List<ClaimSet>();

        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        private int generation;

        public override int Generation
        {
            get { return generation; }
        }

        public override IDictionary<string, object> Properties
        {
            get { return properties; }
        }

        public override ReadOnlyCollection<ClaimSet> ClaimSets
        {
            // A read-only view over the list, so claim sets can be added only through AddClaimSet,
            // which also raises the generation.
            get { return claimSets.AsReadOnly(); }
        }

        public override void AddClaimSet(IAuthorizationPolicy policy, ClaimSet claimSet)
        {
            claimSets.Add(claimSet);
            // Each added claim set raises Generation by one from zero, so after two sets it is 2.
            generation++;
        }

        public override void RecordExpirationTime(DateTime expirationTime)
        {
        }
    }
}
