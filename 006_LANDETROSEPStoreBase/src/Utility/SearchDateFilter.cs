using System;
using System.Runtime.Serialization;
using LANDETRO.SEP.Store.Base.Data;

namespace LANDETRO.SEP.Store.Base.Utility
{
    /// <summary>
    /// Used for storage date filtering purposes. The date from and date to 
    /// will be populated in UTC format and should be explicit so that no 
    /// additional datetime logic takes place and the upstream service should
    /// perform a comparison only.
    /// </summary>
    [DataContract]
    public class SearchDateFilter
    {
        /// <summary>
        /// Serialisable search date type field.
        /// </summary>
        [DataMember]
        public SearchDateField SearchDateField { get; set; }

        /// <summary>
        /// Serialisable min date range of the search
        /// </summary>
        [DataMember]
        public DateTime MinDateRange { get; set; }

        /// <summary>
        /// Serialisable max date range of the search
        /// </summary>
        [DataMember]
        public DateTime MaxDateRange { get; set; }

        /// <summary>
        /// Parameterised constructor that accepts the date field and the date range.
        /// </summary>
        /// <param name="searchDateField">The date type field.</param>
        /// <param name="minDateRange">Minimum date range.</param>
        /// <param name="maxDateRange">Maximum date range.</param>
        public SearchDateFilter(SearchDateField searchDateField, DateTime minDateRange, DateTime maxDateRange)
        {
            // The dates are stored as given, with no conversion. Callers must pass UTC values, as
            // the class summary requires.
            SearchDateField = searchDateField;
            MinDateRange = minDateRange;
            MaxDateRange = maxDateRange;
        }
    }
}
