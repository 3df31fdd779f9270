using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.Common.EmailCreator
{
    /// <summary>This class will hold the Plain Text and Html resolved messages and 
    /// the resolved subject line.
    /// </summary>
    public class ResolvedTemplateObject
    {
        /// <summary>
        /// Setters are internal, so only this assembly fills in the resolved values.
        /// </summary>
        public string Subject { get; internal set; }

        public string HtmlBody { get; internal set; }

        public string PlainTextBody { get; internal set; }
    }
}
