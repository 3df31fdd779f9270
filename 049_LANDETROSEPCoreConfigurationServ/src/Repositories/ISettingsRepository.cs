/*
 * Declares keyless add, get, update and remove for one Settings object, with the same shape as the
 * other settings repositories.
 */
using LANDETRO.SEP.Core.ConfigurationService.Base.Settings;

namespace LANDETRO.SEP.Core.ConfigurationService.Dal.Repositories
{
    public interface ISettingsRepository
    {
        void AddSettings(Settings settings);

        Settings GetSettings();

        void UpdateSettings(Settings settings);

        void RemoveSettings();

        void Dispose();
    }
}
