/*
 * Pairs a host name with the software relations found on it; the constructor copies the given
 * sequence into a new list, and a null sequence gives an empty list rather than null.
 */
using System.Collections.Generic;
using LANDETRO.SEP.Store.Base.Data;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    public class SoftwareByCategoryResult<T>
        where T : SoftwareRelation
    {
        public string HostName { get; set; }

        public List<T> SoftwareInfo { get; set; }

        public SoftwareByCategoryResult(string hostName, IEnumerable<T> softwareInfo)
        {
            this.HostName = hostName;
            this.SoftwareInfo = softwareInfo != null ? new List<T>(softwareInfo) : new List<T>();
        }

        protected SoftwareByCategoryResult() { }
    }
}
