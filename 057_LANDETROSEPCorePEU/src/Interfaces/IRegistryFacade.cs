/*
 * Declares a single call that returns registry messages and takes no arguments.
 */
using LANDETRO.SEP.Core.PEU.Base.Misc;

namespace LANDETRO.SEP.Core.PEU.Interfaces
{
    public interface IRegistryFacade
    {
        RegistryMessage GetMessages();
    }
}
