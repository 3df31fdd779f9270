/*
 * Exposes the caller's principal and changes a user's directory password. Authenticate returns the
 * principal already attached to the current thread. ResetPassword reads the company name from the
 * caller's forms identity and looks up the tenant through a guest provisioning client. It then
 * resets the password against the tenant's LDAP URL. Failures are logged and rethrown, with one
 * COM code turned into a typed fault.
 */
using LANDETRO.Common.WCF.Base;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Core.Authentication.Base;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.WCF.Client;
using System;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;



namespace LANDETRO.SEP.Core.Authentication {
	public class Authentication : WCFServiceBase, IAuthentication {
		private const string Category = "CoreAuthentication";

		public override bool Init(String configDir) {
			this.TraceCategory = Category;
			return base.Init(configDir);
		}

		public SEPPrincipal Authenticate() {
			Logger.Info("Authenticate >>", Category);
			// The cast yields null when the thread principal is not an SEPPrincipal, so callers
			// then receive null rather than an exception.
			SEPPrincipal principal = Thread.CurrentPrincipal as SEPPrincipal;

			if (principal != null && principal.Identity != null) {
				Logger.Info("Authenticate Returning principal with name [{0}] and identity type [{1}] <<", Category, principal.Identity.Name, principal.Identity.GetType().ToString());
			}
			else {
				Logger.Info("Authenticate Returning null principal <<", Category);
			}
			return principal;
		}

		public void ResetPassword(string username, string oldPassword, string newPassword) {
			Logger.Info("ResetPassword: Resetting password for [{0}] >>", Category, username);

			// Any identity that is not an SEPFormsIdentity gives null here, so it ends in the same
			// fault as a missing company name.
			SEPFormsIdentity principalIdentity = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;

			if (principalIdentity == null || string.IsNullOrEmpty(principalIdentity.CompanyName)) {
				Logger.Error("ResetPassword: Expected SEPIdentity for company name <<", Category);
				throw new FaultException<SEPCoreAuthenticationException>(new SEPCoreAuthenticationException(SEPCoreErrorType.SEPIdentityExpected));
			}

			// The tenant lookup runs under the guest identity, not the caller's, and the client is
			// disposed when this block ends.
			using (WCFClient<IProvisioning, SEPFormsInspector> provisioningClient = new WCFClient<IProvisioning, SEPFormsInspector>(global::LANDETRO.Common.WCF.Base.Authentication.GUEST)) {
				Logger.Info("ResetPassword: Retrieving tenant information using guest identity", Category);
				Tenant tenant = provisioningClient.Client.GetTenant(principalIdentity.CompanyName);

				// The value SearchUser returns is only held so it is disposed after the reset;
				// nothing else reads it.
				using (ADHelper.SearchUser(username, tenant.LdapUrl)) {
					try {
						ADHelper.ResetPassword(username, oldPassword, newPassword, ADHelper.GetPortFromLDAPUrl(tenant.LdapUrl), tenant.LdapUrl);
					}
					catch (TargetInvocationException e) {
						// Only a wrapped COMException is checked, and any other inner exception
						// skips to the bare rethrow.
						COMException comError = e.InnerException as COMException;
						if (comError != null) {
							Logger.Warn("ResetPassword: Failed with Error Code [{0}]", Category, comError.HResult.ToString());
							// This HResult is the one the directory returns when the new password
							// is refused under policy; only it becomes the PasswordHistConflict
							// fault, every other COM code falls through and is rethrown unchanged.
							if (comError.HResult == -2147022651) {
								Logger.Warn("ResetPassword: Failed due to password history conflicts <<", Category);
								throw new FaultException<SEPCoreAuthenticationException>(new SEPCoreAuthenticationException(SEPCoreErrorType.PasswordHistConflict), "Password History Conflict");
							}
						}
						// The bare throw keeps the original stack trace, and the sibling catch
						// below does not run for it, so this path is logged only as a warning.
						throw;
					}
					catch (Exception ex) {
						Logger.Error("ResetPassword: Failed with [{0}] <<", Category, ex.ToString());
						throw;
					}
				}


				// Reached only when the directory reset returned without throwing.
				Logger.Info("ResetPassword: Password Reset <<", Category);
			}

		}
	}
}
