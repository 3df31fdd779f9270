/*
 * Acts as a WCF authorization policy that checks the principal placed on the incoming message and,
 * for the product's principal type, loads permission claims onto its forms identity. Evaluate
 * rejects expired, errored or unauthenticated identities with typed faults, then
 * AddUserPermissions compares a SHA-256 hash of the identity's current claims with a per-user hash
 * held in a static concurrent cache, keeping the claims on a match with an unexpired entry.
 * Otherwise the claims are removed, re-resolved through the configuration-service client, hashed
 * and stored again. Change events from that client clear the whole cache, and entries expire after
 * a TTL read once in the static constructor. A thread-static flag carries a resolution failure
 * from ResolveClaimsForUser back to AddUserPermissions so a failed resolution is not cached.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Base.Identities;
using LANDETRO.SEP.Core.DirectoryManagement.Base;
using LANDETRO.SEP.Core.DirectoryManagement.Base.Data;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.WCF.Base;
using LANDETRO.SEP.WCF.Base.Elements;
using LANDETRO.SEP.WCF.Client;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.IdentityModel.Policy;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.ServiceModel;
using System.Text;

namespace LANDETRO.SEP.WCF
{
    /// <summary>
    /// Instances compare equal by exact runtime type only, so WCF sees any two instances of this
    /// class as the same policy.
    /// </summary>
    public class SEPAuthorization : IAuthorizationPolicy, IAuthorizationComponent, IEquatable<IAuthorizationPolicy>
    {
        private Guid id = Guid.NewGuid();

        /// <summary>
        /// The client and its event subscriptions are created on first access of CsClient, once per
        /// instance. The default Lazy mode makes that creation thread-safe for the instance.
        /// </summary>
        private Lazy<CsClient> csClient = new Lazy<CsClient>(CreateCsClient);
        public CsClient CsClient
        {
            get
            {
                return csClient.Value;
            }
        }

        /// <summary>
        /// Logging category passed to every Logger call in this class.
        /// </summary>
        private static string Category = "SEPAuthorization";

        // ObjectGuid, <claims_hash, date_added_to_cache>
        private static ConcurrentDictionary<string, Tuple<string, DateTime>> claimsHashCache = new ConcurrentDictionary<string, Tuple<string, DateTime>>();

        // Set by ResolveClaimsForUser on the calling thread when permission resolution failed.
        [ThreadStatic]
        private static bool claimsResolutionFailed;

        /// <summary>
        /// Subscribes to five change events: groups, roles, permissions, role assignments and role
        /// relations. Any of them clears the shared hash cache, so each user's next request
        /// re-resolves claims instead of trusting a stale hash. Construction exceptions propagate
        /// to the Lazy that calls this factory.
        /// </summary>
        private static CsClient CreateCsClient()
        {
            CsClient client;
            try
            {
                client = new CsClient();
                client.GroupsChanged += (o, g) =>
                {
                    CleanClaimsCache();
                };
                client.RolesChanged += (o, r) =>
                {
                    CleanClaimsCache();
                };
                client.PermissionsChanged += (o, p) =>
                {
                    CleanClaimsCache();
                };
                client.RoleAssignmentsChanged += (o, r) =>
                {
                    CleanClaimsCache();
                };
                client.RoleRelationsChanged += (o, r) =>
                {
                    CleanClaimsCache();
                };
            }
            catch (Exception)
            {
                throw;
            }

            return client;
        }

        /// <summary>
        /// Removes the entries of all users at once. Claims already on identities are untouched but
        /// get replaced on their next request, because the cache lookup then misses.
        /// </summary>
        private static void CleanClaimsCache()
        {
            Logger.Info("+++CleanClaimsCache()", Category);

            claimsHashCache.Clear();

            Logger.Info("---CleanClaimsCache()", Category);
        }

        #region IAuthorizationPolicy members

        /// <summary>
        /// Validates the operation principal and adds the user's permission claims.
        /// </summary>
        public bool Evaluate(EvaluationContext evaluationContext, ref object state)
        {
            // The principal must already be in the incoming message properties under the Principal
            // key before this policy runs, since it is dereferenced below.
            var principal = GetOperationPrincipal();
            bool canReauthenticate = CanReauthenticate();

            var formsIdentity = principal.Identity as SEPFormsIdentity;
            if (formsIdentity != null)
            {
                // An expired forms identity is rejected here only when the client declared it can
                // reauthenticate. Otherwise it goes on to the error check and claim loading.
                if (formsIdentity.IsExpired && canReauthenticate)
                {
                    throw new FaultException<SEPWCFException>(new SEPWCFException(SEPWCFErrorType.UserNotAuthenticated), SEPWCFErrorType.UserNotAuthenticated.ToString());
                }

                // An SEPError keeps its specific error type in the fault; any other error is
                // reported through its failure reason alone.
                if (formsIdentity.Error != null)
                {
                    SEPError sepError = formsIdentity.Error as SEPError;
                    if (sepError != null)
                    {
                        throw new FaultException<SEPWCFException>(new SEPWCFException(sepError.SEPErrorType), formsIdentity.Error.FailureReason);
                    }
                    throw new FaultException<SEPWCFException>(new SEPWCFException(formsIdentity.Error.FailureReason), formsIdentity.Error.FailureReason);
                }
            }
            else
            {
                // Identities other than SEPFormsIdentity are not checked for expiry or errors,
                // only for IsAuthenticated.
                if (!principal.Identity.IsAuthenticated)
                {
                    throw new FaultException<SEPWCFException>(new SEPWCFException(SEPWCFErrorType.ExtensionValidationFailed), SEPWCFErrorType.ExtensionValidationFailed.ToString());
                }
            }

            // Claims are loaded only for SEPPrincipal, and AddUserPermissions further acts only
            // when the identity is an SEPFormsIdentity.
            if (principal is SEPPrincipal)
            {
                AddUserPermissions(evaluationContext, principal);
            }

            // With a custom principal permission mode, WCF takes the Principal entry of the
            // evaluation context as the principal for the operation.
            evaluationContext.Properties["Principal"] = principal;

            // Returning true tells WCF this policy is finished and need not be evaluated again
            // when other policies add claims.
            return true;
        }

        /// <summary>
        /// Virtual so a subclass can supply the principal; the base version needs
        /// OperationContext.Current to be non-null.
        /// </summary>
        protected virtual IPrincipal GetOperationPrincipal()
        {
            return OperationContext.Current.IncomingMessageProperties["Principal"] as IPrincipal;
        }

        /// <summary>
        /// Returns true only when the message carries CanReauthenticate with the exact,
        /// case-sensitive string yes. A missing key yields false.
        /// </summary>
        protected virtual bool CanReauthenticate()
        {
            if (OperationContext.Current.IncomingMessageProperties.ContainsKey("CanReauthenticate"))
            {
                var canReauth = OperationContext.Current.IncomingMessageProperties["CanReauthenticate"] as string;
                Logger.Info("CanReauthenticate(): {0} ", Category, canReauth.Equals("yes"));
                return canReauth.Equals("yes");
            }
            return false;
        }
        #endregion IAuthorizationPolicy members

        #region Private and protected

        /// <summary>
        /// Faults raised inside, such as the expired-claims fault from AreClaimsValidForUser,
        /// propagate to WCF. Any other exception is logged and swallowed. The identity then keeps
        /// whatever claims it had at that moment, and Evaluate still succeeds.
        /// </summary>
        private void AddUserPermissions(EvaluationContext evaluationContext, IPrincipal principal)
        {
            Logger.Info("AddUserPermissions: For User [{0}] >>", Category, principal.Identity.Name);

            try
            {
                var formsIdentity = principal.Identity as SEPFormsIdentity;

                if (formsIdentity != null)
                {
                    // The claims are copied with ToList so they can be removed below while the
                    // copy is iterated rather than the live collection.
                    var existingClaims = ((ClaimsIdentity)formsIdentity).Claims.ToList();

                    if (AreClaimsValidForUser(existingClaims, formsIdentity.ObjectGuid))
                    {
                        Logger.Info("AddUserPermissions: Using cached claims <<", Category);
                        return;
                    }

                    Logger.Info("AddUserPermissions: Claims not found cached for user....resolving", Category);

                    var claimsToAdd = new List<Claim>();
                    // All presented claims are dropped before resolving. As a result, only claims
                    // produced by a fresh resolution remain on the identity.
                    RemoveClaimsForUser(formsIdentity, existingClaims);

                    claimsToAdd = ResolveClaimsForUser(formsIdentity);
                    ((ClaimsIdentity)formsIdentity).AddClaims(claimsToAdd);

                    // The hash covers the complete claim set after adding, the same set the next
                    // request presents. If nothing changed, GetClaimsHash of those incoming claims
                    // reproduces this value.
                    var claimsHash = GetClaimsHash(((ClaimsIdentity)formsIdentity).Claims.ToList());
                    // ResolveClaimsForUser set this flag on the same thread just above. Skipping
                    // the cache write on failure means a partial set gets re-resolved on the next
                    // request instead of being accepted.
                    if (!claimsResolutionFailed)
                    {
                        // AddOrUpdate overwrites any existing entry for the user and restarts its
                        // TTL from now.
                        claimsHashCache.AddOrUpdate(formsIdentity.ObjectGuid,
                            new Tuple<string, DateTime>(claimsHash, DateTime.Now),
                            (key, value) =>
                            {
                                return new Tuple<string, DateTime>(claimsHash, DateTime.Now);
                            });
                    }

                    if (((ClaimsIdentity)formsIdentity).Claims != null)
                    {
                        Logger.Info("AddUserPermissions: User has [{0}] claims", Category, ((ClaimsIdentity)formsIdentity).Claims.ToList().Count.ToString());
                    }
                    else
                    {
                        Logger.Warn("AddUserPermissions: Claims could not be resolved!", Category);
                    }
                }
                else
                {
                    Logger.Warn("AddUserPermissions: Tenant Name found empty for user [{0}]", Category);
                }
            }
            catch (FaultException<SEPWCFException>)
            {
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("AddUserPermissions: Failed with [{0}]", Category, ex.ToString());
            }

            Logger.Info("AddUserPermissions: <<", Category);
        }
        private IIdentity GetClientIdentity(EvaluationContext evaluationContext)
        {
            return null;
        }

        #endregion Private and protected

        #region IAuthorizationComponent members

        /// <summary>
        /// Claims from this policy are attributed to the built-in system claim set.
        /// </summary>
        public System.IdentityModel.Claims.ClaimSet Issuer
        {
            get { return System.IdentityModel.Claims.ClaimSet.System; }
        }

        /// <summary>
        /// The id is the Windows account name of the current thread, including any impersonation,
        /// so every instance on that account reports the same id.
        /// </summary>
        public string Id
        {
            get { return WindowsIdentity.GetCurrent().Name; }
        }
        #endregion IAuthorizationComponent members

        #region IEquatable members

        /// <summary>
        /// Null and non-policy objects are never equal; everything else defers to the typed
        /// overload.
        /// </summary>
        public override bool Equals(object obj)
        {
            IAuthorizationPolicy other = obj as IAuthorizationPolicy;
            if (other == null)
            {
                return false;
            }

            return this.Equals(other);
        }
        /// <summary>
        /// A subclass instance is not equal to a base instance, because the runtime types must
        /// match exactly.
        /// </summary>
        public bool Equals(IAuthorizationPolicy other)
        {
            if (other == null)
            {
                return false;
            }

            return (this.GetType() == other.GetType());
        }
        #endregion IEquatable members

        /// <summary>
        /// Concatenates each claim's value and then its type, with no separator, after ordering by
        /// value, and returns the SHA-256 of that string. For example, claims (Role, SuperUser) and
        /// (NameIdentifier, bob) sort as bob, SuperUser, giving the input bob, then the
        /// NameIdentifier type URI, then SuperUser, then the Role type URI. Claims with equal
        /// values keep their incoming order, because OrderBy is stable.
        /// </summary>
        private string GetClaimsHash(List<Claim> claims)
        {
            // sort to enforce same sequence regardless of claim addition order
            claims = claims.OrderBy(a => a.Value).ToList();

            var sb = new StringBuilder();
            claims.ForEach(claim =>
            {
                sb.Append(claim.Value);
                sb.Append(claim.Type);
            });

            return Hash.ComputeSHA256(sb.ToString());
        }

        /// <summary>
        /// Lifetime of a cache entry, in milliseconds.
        /// </summary>
        private static long ClaimsCacheTTL;
        /// <summary>
        /// Runs once per AppDomain. A missing or non-numeric ClaimsCacheTTL app setting falls back
        /// to 10 minutes, which is 600000 ms. A value of 0 makes every entry count as expired by
        /// its next check.
        /// </summary>
        static SEPAuthorization()
        {
            if (!long.TryParse(ConfigurationManager.AppSettings["ClaimsCacheTTL"], out ClaimsCacheTTL))
            {
                ClaimsCacheTTL = Convert.ToInt64(TimeSpan.FromMinutes(10).TotalMilliseconds);
            }
            Logger.Info("Ctor: TTL for Claims Cache [{0}]", Category, ClaimsCacheTTL.ToString());
        }

        /// <summary>
        /// Returns true only when the identity already has claims, the user has an entry younger
        /// than the TTL, and the hash of the presented claims equals the cached hash. An empty
        /// claim list or a missing entry returns false, so the caller resolves claims afresh. The
        /// hash is computed before any of these checks.
        /// </summary>
        private bool AreClaimsValidForUser(List<Claim> claims, string userGuid)
        {
            var claimsHash = GetClaimsHash(claims);

            Tuple<string, DateTime> cacheValue;
            if (claims != null && claims.Count > 0 && claimsHashCache.TryGetValue(userGuid, out cacheValue))
            {
                // check TTL
                if (cacheValue.Item2.AddMilliseconds(ClaimsCacheTTL) < DateTime.Now)
                {
                    // remove from cache for appropriate evaluation
                    claimsHashCache.TryRemove(userGuid, out cacheValue);

                    // With the default TTL, an entry written 601 seconds ago is expired and
                    // removed here. An entry written 599 seconds ago goes on to the hash
                    // comparison.
                    Logger.Info("AreClaimsValidForUser: Claims hash found in cache for user [{0}] but elapsed TTL....deleting from cache. Can reauthenticate: {1}", Category, userGuid, CanReauthenticate());

                    // Only clients that can reauthenticate are forced to do so. Other clients fall
                    // through to false and silently receive freshly resolved claims.
                    if (CanReauthenticate())
                    {
                        throw new FaultException<SEPWCFException>(new SEPWCFException(SEPWCFErrorType.ErrorClaimsExpired),
                            "Provided claims found in cache but are expired. Please re-authenticate");
                    }
                }
                else
                {
                    if (object.Equals(claimsHash, cacheValue.Item1))
                    {
                        Logger.Info("AreClaimsValidForUser: Claims hash found in cache for user and match proposed claims", Category);
                        return true;
                    }
                    else
                    {
                        // A mismatch means the presented claims differ from those last issued to
                        // this user. Returning false causes them to be replaced.
                        Logger.Warn("AreClaimsValidForUser: Possible tampering with claims, retrieving claims from CS and updating cache", Category);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// TryRemoveClaim skips, without throwing, any claim this identity cannot remove, such as
        /// one it does not own.
        /// </summary>
        private void RemoveClaimsForUser(SEPFormsIdentity formsIdentity, List<Claim> existingClaims)
        {
            // remove existing claims first
            existingClaims.ForEach(claim =>
            {
                ((ClaimsIdentity)formsIdentity).TryRemoveClaim(claim);
            });
        }

        /// <summary>
        /// Permission claims come from one of three sources. An administrator of a tenant with no
        /// RBAC permission assignment gets the fail-safe permissions. Other users get their own
        /// permissions, or, if they have none, the permissions of the first CS group with role
        /// assignments that matches one of their directory groups. Identity claims are appended on
        /// every path, even after a failure, so the returned list is never empty.
        /// </summary>
        private List<Claim> ResolveClaimsForUser(SEPFormsIdentity formsIdentity)
        {
            Logger.Info("ResolveClaimsForUser: >>", Category);

            List<Claim> claimsToAdd = new List<Claim>();
            // Reset first, so a failure left by an earlier request on a reused thread does not
            // suppress caching for this one.
            claimsResolutionFailed = false;
            try
            {
                var tenantName = formsIdentity.CompanyName;
                // An empty tenant name yields only the identity claims appended after the try
                // block. The flag stays false, so that set is cached.
                if (!string.IsNullOrEmpty(tenantName))
                {
                    // if is admin and no link has been created between CS and SEP
                    if (formsIdentity.IsAdministrator && !CsClient.GetRoleBasedAccess(tenantName).ExistsAssignmentWithRbacPermission())
                    {
                        CsClient.GetRoleBasedAccess(tenantName).GetFailSafePermissions(CsClient.GetGroups(tenantName))
                            .ForEach(permission =>
                            {
                                claimsToAdd.Add(new Claim(ClaimTypes.AuthorizationDecision, permission));
                                Logger.Info("ResolveClaimsForUser: Added default/fail-safe permission [{0}] for user [{1}]", Category, permission, formsIdentity.Name);
                            });
                    }
                    else
                    {
                        CSRoleBasedAccess csRba = null;
                        // A tenant absent from RoleBasedAccess leaves csRba null, and then no
                        // permission claims are added.
                        CsClient.RoleBasedAccess.TryGetValue(tenantName, out csRba);
                        if (csRba != null)
                        {
                            var permissions = csRba.GetPermissions(formsIdentity.ObjectGuid);

                            // Group-based permissions are consulted only when the user has no
                            // direct permissions.
                            if (permissions != null && permissions.Count > 0)
                            {
                                permissions.ForEach(permission =>
                                {
                                    claimsToAdd.Add(new Claim(ClaimTypes.AuthorizationDecision, permission));
                                    Logger.Info("ResolveClaimsForUser: Added permission [{0}] for user [{1}]", Category, permission, formsIdentity.Name);
                                });
                            }
                            else
                            {
                                // The directory client authenticates with forms credentials and is
                                // disposed when the group lookup finishes.
                                using (SEPClient<IDirectoryManagement, SEPFormsInspector> cs = new SEPClient<IDirectoryManagement, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.Forms))
                                {
                                    var groupsWithRoleAssignments = CsClient.GetRoleBasedAccess(formsIdentity.CompanyName).GetGroupsWithRoleAssignments();

                                    if (groupsWithRoleAssignments != null && groupsWithRoleAssignments.Count > 0)
                                    {
                                        Logger.Info("ResolveClaimsForUser: Found groups in CS with RBA", Category);

                                        var usersGroups = cs.Client.GetAllGroupsForUser(formsIdentity.ObjectGuid, formsIdentity.CompanyName);

                                        if (usersGroups != null && usersGroups.Count > 0)
                                        {
                                            Logger.Info("ResolveClaimsForUser: Found [{0}] directory groups for user", Category, usersGroups.Count.ToString());

                                            foreach (var csGroup in groupsWithRoleAssignments)
                                            {
                                                // A CS group entry matches when its Value equals the
                                                // ObjectGuid of any directory group the user belongs
                                                // to. The iteration order of
                                                // groupsWithRoleAssignments decides which match
                                                // wins.
                                                if (usersGroups.Any(usersGroup => usersGroup.ObjectGuid == csGroup.Value))
                                                {
                                                    Logger.Info("ResolveClaimsForUser: Found group assignment for user with group [{0}]....resolving permissions", Category, csGroup.Value);

                                                    // Replaces the empty user-level result with the
                                                    // permissions of the matched group.
                                                    permissions = csRba.GetPermissions(csGroup.Value);
                                                    if (permissions != null && permissions.Count > 0)
                                                    {
                                                        permissions.ForEach(permission =>
                                                        {
                                                            claimsToAdd.Add(new Claim(ClaimTypes.AuthorizationDecision, permission));
                                                            Logger.Info("ResolveClaimsForUser: Added permission [{0}] for user [{1}]", Category, permission, formsIdentity.Name);

                                                        });
                                                    }

                                                    // take the first available role assignment
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            Logger.Info("ResolveClaimsForUser: User has no group memershipd in AD", Category);
                                        }
                                    }
                                    else
                                    {
                                        Logger.Info("ResolveClaimsForUser: No group with RBA found in CS", Category);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    Logger.Warn("ResolveClaimsForUser: Tenant Name found empty for user [{0}]", Category, formsIdentity.Name);
                }
            }
            catch (Exception ex)
            {
                // Claims added before the exception stay in the list and are still returned with
                // the identity claims.
                claimsResolutionFailed = true;
                Logger.Error("ResolveClaimsForUser: Failed with [{0}]", Category, ex.ToString());
            }

            Logger.Info("ResolveClaimsForUser: Adding anti forgery token claims for [{0}] <<", Category, formsIdentity.Name);
            // The name goes into both the NameIdentifier and the identity-provider claim, the pair
            // that ASP.NET anti-forgery validation expects on claims-based identities. The two
            // share a value, so their relative order in the hash follows the order in which they
            // are added here.
            claimsToAdd.Add(new Claim(ClaimTypes.NameIdentifier, formsIdentity.Name));
            claimsToAdd.Add(new Claim("http://schemas.microsoft.com/accesscontrolservice/2010/07/claims/identityprovider", formsIdentity.Name));
            // Role claims reflect the identity's flags at resolution time. A later change to those
            // flags shows up only once the cache entry is cleared or expires.
            if (formsIdentity.IsSuperUser)
            {
                claimsToAdd.Add(new Claim(ClaimTypes.Role, "SuperUser"));
            }
            if (formsIdentity.IsDomainAdministrator)
            {
                claimsToAdd.Add(new Claim(ClaimTypes.Role, "DomainAdministrator"));
            }

            return claimsToAdd;


        }

    }
}
