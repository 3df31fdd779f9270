/*
 * Declares add, get, update and remove of EndPointControl settings. Get and remove take no key, so
 * they address a single settings object.
 */
using LANDETRO.SEP.Core.ConfigurationService.Base.Services;

namespace LANDETRO.SEP.Core.ConfigurationService.Dal.Repositories
{
    public interface IEndPointControlRepository
    {
        void AddEndPointControlSettings(EndPointControl settings);

        EndPointControl GetEndPointControlSettings();

        void UpdateEndPointControlSettings(EndPointControl settings);

        void RemoveEndPointControlSettings();

        void Dispose();
    }
}
