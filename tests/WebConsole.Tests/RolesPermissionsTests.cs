using System;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Models.Settings.RolesPermissions;
using Xunit;
using cs_rbac_model = LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;

namespace WebConsole.Tests
{
    public class RolesPermissionsTests
    {
        /// <summary>
        /// A role of the console goes to the configuration service with the permissions of its kind, named as
        /// the services and the console's checks ask them, and comes back from it with the same.
        /// </summary>
        [Fact]
        public void ARoleKeepsThePermissionsOfItsKindUnderTheNamesTheServicesAsk()
        {
            var given = new[] { PermissionTypeModel.ViewGroups, PermissionTypeModel.ManageAV, PermissionTypeModel.ConfigureSettings };
            Func<RoleTypeModel, cs_rbac_model.Role> convert = type => RolesAndPermissionsHelper.ConvertModel(new RoleModel
            {
                RoleType = type,
                Permissions = given.Select(p => new PermissionModel { PermissionType = p }).ToList()
            });

            cs_rbac_model.Role operations = convert(RoleTypeModel.OperationsRole);
            cs_rbac_model.Role platform = convert(RoleTypeModel.PlatformRole);

            // The names are compared: the services' claims and the console's checks are made of them.
            Assert.Equal(new[] { "ViewGroups", "ManageAntiVirus" }, operations.Permissions.Cast<cs_rbac_model.OperationsPermission>().Select(p => p.PermissionType.ToString()));
            Assert.Equal(new[] { "ConfigureSettings" }, platform.Permissions.Cast<cs_rbac_model.PlatformPermission>().Select(p => p.PermissionType.ToString()));
            Assert.Equal(new[] { "ViewGroups", "ManageAV" }, RolesAndPermissionsHelper.GetModel(operations).Permissions.Select(p => p.PermissionType.ToString()));
            Assert.Equal(new[] { "ConfigureSettings" }, RolesAndPermissionsHelper.GetModel(platform).Permissions.Select(p => p.PermissionType.ToString()));
        }

        /// <summary>
        /// A user is granted the permissions their permission claims name, not one that their name's claim or
        /// another permission's name holds.
        /// </summary>
        [Fact]
        public void AUserHasThePermissionsTheirPermissionClaimsNameAndNoOther()
        {
            var identity = new SEPFormsIdentity(@"SEP\createreports", "Passw0rd!", "sep");
            identity.AddClaim(new Claim(ClaimTypes.AuthorizationDecision, "g1\tModifyGroups"));
            identity.AddClaim(new Claim(ClaimTypes.NameIdentifier, identity.Name));
            IPrincipal previous = Thread.CurrentPrincipal;
            Thread.CurrentPrincipal = new SEPPrincipal(identity);
            try
            {
                Assert.True(PermissionsHelper.IsUserAllowedPermissionType(UIPermissionType.ModifyGroups));
                Assert.False(PermissionsHelper.IsUserAllowedPermissionType(UIPermissionType.Modify));
                Assert.False(PermissionsHelper.IsUserAllowedPermissionType(UIPermissionType.Create));
            }
            finally
            {
                Thread.CurrentPrincipal = previous;
            }
        }
    }
}
