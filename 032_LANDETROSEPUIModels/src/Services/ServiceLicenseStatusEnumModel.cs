/*
 * Three license states with explicit values 0, 1 and 2. Licensed is the default.
 */
namespace LANDETRO.SEP.UI.Models.Services
{
    public enum ServiceLicenseStatusEnumModel
    {
        Licensed = 0,
        TrialPossible = 1,
        Expired = 2
    }
}
