namespace LANDETRO.SEP.UI.Models.Dashboard.EndpointControl
{
    /// <summary>
    /// Model containing the Access Type Donut Chart values
    /// </summary>
    public class EndpointControlAccessTypeDonutModel
    {
        /// <summary>
        /// Counts of allowed and blocked access attempts.
        /// </summary>
        public int AllowedCount { get; set; }

        public int BlockedCount { get; set; }
    }
}
