/*
 * TenantModel holds one tenant name and is not localized. TenantsModel's base constructor
 * localizes its five page strings, then its own constructor starts Tenants as an empty list so
 * views can iterate it without a null check.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models
{
    [ExcludeFromCodeCoverage]
    public class TenantModel
    {
        public string TenantName { get; set; }
    }

    [ExcludeFromCodeCoverage]
    public class TenantsModel : LocalizableModel
    {
        public TenantsModel()
        {
            Tenants = new List<TenantModel>();
        }

        public string Title { get; set; }

        public string Welcome { get; set; }

        public string ChooseTenant { get; set; }

        public string SelectNetwork { get; set; }

        public string LoadData { get; set; }

        public List<TenantModel> Tenants { get; set; }
    }
}
