/*
 * Plain holder for a versioned list of Vendor entries, with no change tracking and no
 * serialization attributes.
 */
using System;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using System.Collections.Generic;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Policy_Templates.Patch_Management
{
    public class VendorsTemplate
    {
        public int Version { get; set; }
        public List<Vendor> Vendors { get; set; }
    }
}
