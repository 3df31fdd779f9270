/*
 * A chart data point that pairs an item label with an integer count.
 */
namespace LANDETRO.SEP.Core.Reporting.Designers.Shared.Models
{
    public class DonutItemValueModel
    {
        public string Item { get; set; }
        public int Value { get; set; }
    }
}
