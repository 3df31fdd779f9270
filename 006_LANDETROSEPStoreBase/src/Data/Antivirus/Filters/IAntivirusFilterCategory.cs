/*
 * Exposes, read-only, which antivirus entry field a filter applies to.
 */
namespace LANDETRO.SEP.Store.Base.Data.Antivirus.Filters
{
    public interface IAntivirusFilterCategory
    {
        AntivirusEntryType FilterType { get; }        
    }
}
