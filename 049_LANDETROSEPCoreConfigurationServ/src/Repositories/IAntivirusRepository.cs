/*
 * Declares add, get, update and remove of Antivirus settings. Get and remove take no key, so these
 * calls address one settings object.
 */
using LANDETRO.SEP.Core.ConfigurationService.Base.Services;

namespace LANDETRO.SEP.Core.ConfigurationService.Dal.Repositories
{
    public interface IAntivirusRepository
    {
        void AddAntivirusSettings(Antivirus settings);

        Antivirus GetAntivirusSettings();

        void UpdateAntivirusSettings(Antivirus settings);

        void RemoveAntivirusSettings();

        void Dispose();
    }
}
