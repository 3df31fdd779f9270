/*
 * Pairs a host name with its hardware entries; the constructor copies the given sequence into a
 * new list, and a null sequence gives an empty list rather than null.
 */
using System.Collections.Generic;
using LANDETRO.SEP.Store.Base;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    public class HardwareByCategoryResult<T>
        where T : Entry
    {
        public string HostName { get; set; }

        public List<T> HardwareInfo { get; set; }

        public HardwareByCategoryResult(string hostName, IEnumerable<T> hardwareInfo)
        {
            this.HostName = hostName;
            this.HardwareInfo = hardwareInfo != null ? new List<T>(hardwareInfo) : new List<T>();
        }

        protected HardwareByCategoryResult() { }
    }
}
