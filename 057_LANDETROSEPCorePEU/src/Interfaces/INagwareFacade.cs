/*
 * Declares one lookup that returns nagware messages for a given notification language and tenant.
 */
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Core.PEU.Base;

namespace LANDETRO.SEP.Core.PEU.Interfaces
{
    public interface INagwareFacade
    {
        NagwareMessage GetMessages(NotificationLanguage language, string tenantName);
    }
}
