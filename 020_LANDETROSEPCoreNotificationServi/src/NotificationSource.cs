/*
 * Lists the components that can raise a notification, used by NotificationData, NotificationEvent
 * and SourceFilter.
 */
#region Using Directives

using System.Runtime.Serialization;

#endregion

namespace LANDETRO.SEP.Core.NotificationServices.Base
{
    /// <summary>
    /// Sources of notifications for the SEP Product.
    /// </summary>
    [DataContract]
    public enum NotificationSource
    {
        /// <summary>
        /// With no explicit values Platform is 0, the value a default-initialized source holds, as
        /// in a parameterless NotificationData.
        /// </summary>
        [EnumMember]
        Platform,
        [EnumMember]
        PatchManagement,
        [EnumMember]
        AntiVirus,
        [EnumMember]
        AssetTracking,
        [EnumMember]
        EndPointControl,
        [EnumMember]
        WindowsUpdateAgent,
        [EnumMember]
        DataProcessing,
        [EnumMember]
        Director,
        [EnumMember]
        Agent,
        [EnumMember]
        PEU,
        [EnumMember]
        SecurityEndpoint,
        [EnumMember]
        Server,
        [EnumMember]
        System,
        [EnumMember]
        Tenant,
        [EnumMember]
        Endpoint,
        [EnumMember]
        Application,
        [EnumMember]
        Task
    }
}
