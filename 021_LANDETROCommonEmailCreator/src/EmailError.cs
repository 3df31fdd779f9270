namespace LANDETRO.Common.EmailCreator
{
    /// <summary>
    /// Errors of the e-mail creator; the value is the event id of an <see cref="EmailCreatorException"/>.
    /// </summary>
    public enum EmailError
    {
        Unknown = 0,
        EmailCreatorFailedInitialization,
        EmailCreatorNotInitialized,
        EmptyTenantId,
        EmptyNotificationTemplateUrl,
        InvalidNotificationTemplateUrl
    }
}
