/*
 * Carries a device IP and an error text for a temporary access request code. HasNoError is true
 * when Error is null, empty or whitespace. The four getters return localized error texts by fixed
 * keys through BaseReturnModel's lazily created provider, so a caller can assign one to Error.
 */
using System.Text;

namespace LANDETRO.SEP.UI.Models.TempAccess
{
    public class TempAccessRequestCodeInfo : BaseReturnModel
    {
        public string Error { get; set; }
        public string DeviceIP { get; set; }

        public bool HasNoError
        { 
            get
            {
                return string.IsNullOrWhiteSpace(Error);
            }
        }

        public string GetInvalidError()
        {
            return this.GetString("TempAccessRequestCodeInfo_InvalidKey");
        }

        public string GetAgentNotInstalledError()
        {
            return this.GetString("TempAccessRequestCodeInfo_AgentNotInstalled");
        }

        public string GetNoDevicecError()
        {
            return this.GetString("TempAccessRequestCodeInfo_NoDevice");
        }

        public string GeRequestCodeError()
        {
            return this.GetString("TempAccessRequestCodeInfo_Error");
        }
    }
}
