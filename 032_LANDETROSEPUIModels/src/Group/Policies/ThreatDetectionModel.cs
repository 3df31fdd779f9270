/*
 * Pairs a threat type with whether that type should be detected.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    [ExcludeFromCodeCoverage]
    public class ThreatDetectionModel
    {
        public bool Detect { get; set; }

        public ThreatTypeEnumModel ThreatTypeModel { get; set; }

    }
}
