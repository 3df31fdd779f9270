namespace LANDETRO.SEP.Core.Reporting.Base.Designers
{
    /// <summary>
    /// Interface reporting generation
    /// </summary>
    public interface IReportDesigner
    {
        /// <summary>
        /// Generates the report
        /// </summary>
        /// <returns>The generated report result</returns>
        GenerateReportResult Generate();
    }
}
