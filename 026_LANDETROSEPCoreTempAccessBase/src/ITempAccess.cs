/*
 * Declares a WCF service contract: one operation returns a request key string from a computer
 * GUID, and four take a request key, answering with strings, RequestKeyCode or RequestKeyInfo.
 */
using System.ServiceModel;

namespace LANDETRO.SEP.Core.TempAccess.Base
{
    [ServiceContract]
    public interface ITempAccess
    {
        [OperationContract]
        string GenerateRequestKey(string computerGuid);

        [OperationContract]
        RequestKeyCode IsRequestKeyValid(string requestKey);

        [OperationContract]
        string GetDeviceIdentfier(string requestKey);

        [OperationContract]
        string GetTempAccessCode(string requestKey, KeyStructure keyStructure);

        [OperationContract]
        RequestKeyInfo GetRequestCodeInfo(string requestKey);
    }    
}
