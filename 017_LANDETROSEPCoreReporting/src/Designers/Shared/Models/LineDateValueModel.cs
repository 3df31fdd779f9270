/*
 * Holds one point of a date-based line chart as a long value.
 */
using System;

namespace LANDETRO.SEP.Core.Reporting.Designers.Shared.Models
{
    public class LineDateValueModel
    {
        public DateTime Date { get; set; }
        public long Value { get; set; }
    }
}
