/*
 * Codes for store failures. Apart from Unknown at zero, every code lies in a range starting at
 * 1000 and running up to 1020.
 */
using System;
using System.Security.Permissions;

namespace LANDETRO.SEP.Store.Base
{
    [Serializable]
    public enum SEPStoreErrorType
    {
        /// <summary>
        /// Zero is the default, so an error whose type is never set reports Unknown.
        /// </summary>
        Unknown = 0,
        UnsupportedRepository = 1000,
        UndefinedIdentity = 1001,
        ErrorDeletingStore = 1002,
        RecordNotFound = 1003,
        DetailsMissing = 1004,
        ErrorStoringNotification = 1005,
        ErrorUpdatingNotification = 1006,
        ErrorStoringAgentSysInfo = 1007,
        AddPatchSummaryFailure = 1008,
        AddPatchesInfoFailure = 1009,
        TenantNameMissing = 1010,
        Unauthorized = 1011,
        ReportOriginatorGuidMissing = 1012,
        ErrorReadingData = 1013,
        ErrorStoringAssetTrackingInfo = 1014,
        ErrorStoringAntivirus = 1015,
        ErrorUpdatingAntivirus = 1016,
        ErrorUpdatingPatchManagement = 1017,
        DatabaseNotConfigured = 1018,
        ErrorStoringDvcAccessAlert = 1019, 
        ErrorStoringEndPointAlert = 1020
    }
}
