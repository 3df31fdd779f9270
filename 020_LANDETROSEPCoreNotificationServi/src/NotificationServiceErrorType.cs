/*
 * Enumerates the error codes for SEPNotificationServiceException, which appends each member's name
 * to its localization prefix to form the localized ID and uses its number as the event ID.
 */
#region Using Directives

using System;

#endregion

namespace LANDETRO.SEP.Core.NotificationServices.Base
{
    /// <summary>
    /// Identifies the error implications
    /// </summary>
    [Serializable]
    public enum NotificationServiceErrorType
    {
        /// <summary>
        /// Only UnknownError has an explicit value; the rest count up in order, so MissingTenantId
        /// is 1, and reordering or inserting members changes the event IDs.
        /// </summary>
        UnknownError = 0,
        MissingTenantId,
        InvalidNotification,
        MissingNotificationId,
        NullNotificationArgs,
        NullNotificationOwner,
        MissingOwnerId,
        SmtpTestError,
        MissingRecipient,
        MissingOriginator,
        HostNameEmpty,
        HostPortOutOfRange,
        SmtpUserEmpty,
        SmtpPasswordEmpty,
        ConnectFailed,
        SmtpError,
        NullFilter,
        SmtpSettingsInitializationError,
        NullCSSettings,
        NullCSRoleBasedAccess,
        NotificationTemplateNotFound,
        NullRecipients,
        NullPolicy,
        StoreError,
        MissingReportGuid,
        MissingContentType,
        MissingFilePath,
        SEPIdentityExpected,
        NullOrInvalidECPolicyRuleGuid,
        InvalidNotificationOwner
    }
}
