/*
 * Stores a CSObject-derived value in a tenant-keyed dictionary, replacing any existing entry for
 * that tenant and doing nothing when the dictionary is null.
 */
using System.Collections.Generic;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;

namespace LANDETRO.SEP.Core.ConfigurationService.Client.Utility
{
    public static class Extensions
    {
        public static void AddOrUpdateCsObject<T>(this Dictionary<string, T> dict, T updated, string tenantName) where T : CSObject
        {
            if (dict == null)
            {
                return;
            }

            // The check is needed because Add alone would throw on a tenant already present; a
            // null tenantName makes ContainsKey throw.
            if (dict.ContainsKey(tenantName))
            {
                dict[tenantName] = updated;
            }
            else
            {
                dict.Add(tenantName, updated);
            }
        }
    }
}
