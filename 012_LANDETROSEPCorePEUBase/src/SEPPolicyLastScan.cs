using System;
using System.Linq;

namespace LANDETRO.SEP.Core.PEU.Base
{
    /// <summary>
    /// Used to transfer a message from SEPLinker to Producer containing the policy modification date (since the last wanted scan). If more than one policy are found, only the latest date should be added to the message
    /// </summary>
    public class SEPPolicyLastScan
    {
        public string PolicyGuid;
        public DateTime PolicyLastScanUpdate;
    }
}
