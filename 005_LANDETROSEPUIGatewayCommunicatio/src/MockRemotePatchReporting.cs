/*
 * Holds one public delegate per patch-reporting operation, so a caller can replace any of them
 * with its own lambda. The defaults do nothing, return a new empty object or list, or, for
 * MockGetPatchesInfo, return null.
 */
using System;
using System.Collections.Generic;
using System.Web;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.WCF.Client;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    public class MockRemotePatchReporting
    {
        public Action MockAddPatchesInfo = () => { };

        /// <summary>
        /// Unlike the other defaults, this one returns null rather than an empty value, so code
        /// that reads the tuple must handle null.
        /// </summary>
        public Func<Tuple<List<PatchDescription>, List<PatchInfo>>> MockGetPatchesInfo = () => { return null; };
        public Func<PatchInfo> MockGetPatchInfoForDevice = () => { return new PatchInfo(); };

        public Func<List<PatchInfo>> MockGetPatchesStatus = () => { return new List<PatchInfo>(); };
        public Func<List<PatchInfo>> MockGetPatchesInfoForGroup = () => { return new List<PatchInfo>(); };
        public Func<List<PatchInfo>> MockGetPatchesInfoForDevice = () => { return new List<PatchInfo>(); };
        public Func<PatchInfo> MockGetPatchInfo = () => { return new PatchInfo(); };
        public Func<List<PatchSummary>> MockGetPatchesSummary = () => { return new List<PatchSummary>(); };

        public Action MockAddPatchSummary = () => { };
    }
}
