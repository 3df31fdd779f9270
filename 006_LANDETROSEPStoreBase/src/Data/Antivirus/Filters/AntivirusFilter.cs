/*
 * Serializable list of antivirus filters, so one contract can carry any mix of AntivirusFilterBase
 * subtypes.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data.Antivirus.Filters
{
    [CollectionDataContract]
    public class AntivirusFilter : List<AntivirusFilterBase>
    {
        public AntivirusFilter()
        {
        }
    }
}
