/*
 * A readable and settable flag telling a filter to use wildcard matching.
 */
namespace LANDETRO.SEP.Store.Base.Data.Antivirus.Filters
{
    public interface IWildcardFilter
    {
        bool UseWildcardMatching { get; set; }        
    }
}
