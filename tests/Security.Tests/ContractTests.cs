/*
 * Checks types that cross process boundaries. TelemetryBlock turns the separator-joined keys of
 * its property bag into nested XML and rejects an alphanumeric separator. NotificationFilter keeps
 * its device inclusions through DataContractSerializer.
 */
namespace Security.Tests
{
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Linq;
    using LANDETRO.SEP.Core.NotificationServices.Base;
    using LANDETRO.SEP.Core.Telemetry.Base.Exceptions;
    using LANDETRO.SEP.Core.Telemetry.Base.Xml;
    using Xunit;

    public class ContractTests
    {
        [Fact]
        public void TelemetryBlockBuildsNestedXmlFromKeyPaths()
        {
            var block = new TelemetryBlock(InfoType.Daily, '.');
            // With '.' as separator, the two Agents keys share one Agents element that holds Count
            // and Os.
            block.PropertyBag.Add("Agents.Count", 5);
            block.PropertyBag.Add("Agents.Os", "Windows");
            block.PropertyBag.Add("Version", "12");

            XElement[] xml = block.AsXml().ToArray();

            // Top-level elements come in the order Agents then Version, one for each first key
            // part.
            Assert.Equal(new[] { "Agents", "Version" }, xml.Select(e => e.Name.LocalName));
            XElement count = xml[0].Element("Count");
            Assert.Equal("5", count.Value);
            // Leaf elements carry the block's info type in the attribute named by
            // InformationAttributeName.
            Assert.Equal("Daily", count.Attribute(TelemetryBlock.InformationAttributeName).Value);
            Assert.Equal("Windows", xml[0].Element("Os").Value);
            Assert.Equal("12", xml[1].Value);
        }

        [Fact]
        public void TelemetryBlockWritesANullValueAsAnEmptyElement()
        {
            var block = new TelemetryBlock(InfoType.Daily, '.');
            // A null value still produces an element, with empty text.
            block.PropertyBag.Add("Version", (string)null);

            XElement version = block.AsXml().Single();

            Assert.Equal("Version", version.Name.LocalName);
            Assert.Equal(string.Empty, version.Value);
        }

        [Fact]
        public void TelemetryBlockRefusesAnAlphanumericSeparator()
        {
            // The letter is refused in the constructor, and the event id names the
            // invalid-separator error.
            var error = Assert.Throws<SEPTelemetryException>(() => new TelemetryBlock(InfoType.Daily, 'x'));
            Assert.Equal((int)TelemetryErrorType.InvalidSeperatorCharacter, error.GetMessageEventLogID());
        }

        [Fact]
        public void NotificationFilterKeepsItsInclusionsOverTheWire()
        {
            var filter = new NotificationFilter { DeviceFilter = new DeviceFilter() };
            // pc-1 is given twice; the list read back holds it once, and OrderBy makes the check
            // independent of order.
            filter.DeviceFilter.AddRange(new[] { "pc-1", "pc-2", "pc-1" });
            var serializer = new DataContractSerializer(typeof(NotificationFilter));

            NotificationFilter copy;
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, filter);
                stream.Position = 0;
                copy = (NotificationFilter)serializer.ReadObject(stream);
            }

            Assert.False(copy.IsNull);
            Assert.Equal(new[] { "pc-1", "pc-2" }, copy.DeviceFilter.InclusionList.OrderBy(d => d));
            // A filter with no device filter counts as null, unlike the copy above.
            Assert.True(new NotificationFilter().IsNull);
        }
    }
}
