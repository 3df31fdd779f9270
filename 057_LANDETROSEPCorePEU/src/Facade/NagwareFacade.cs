namespace LANDETRO.SEP.Core.PEU.Facade
{
  using LANDETRO.SEP.Core.PEU.Base;
  using LANDETRO.SEP.Core.PEU.Interfaces;
  using LANDETRO.SEP.Core.PEU.JobQueue;
  using LANDETRO.SEP.Core.PEU.Utility;
  using LANDETRO.SEP.Core.NotificationServices.Base;

  #region Nagware
  /// <summary>
  /// This class provides the business logic for the message governer that would confirm if service expiration message
  /// needs to be displayed to the console.
  /// </summary>
  public class NagwareFacade : INagwareFacade
  {
    /// <summary>
    /// Gets the nagware message.
    /// </summary>
    public NagwareMessage GetMessages(NotificationLanguage language, string tenantName)
    {
      // The licensing messages and the custom messages are fetched for the same language and
      // tenant and returned together, so one call supplies both kinds of banner.
      return new NagwareMessage(LicensingMessageProvider.GetLicensingMessages(language, tenantName),
        CustomMessageProvider.Instance.Value.GetMessages(language, tenantName));
    }
  }
  #endregion
}
