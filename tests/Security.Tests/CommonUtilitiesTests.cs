/*
 * Checks two shared utilities. A localized telemetry exception must keep its message key and event
 * id through a BinaryFormatter round trip. Logger lines must reach Trace listeners with the
 * category prefix and arguments filled in, while literal braces are left alone.
 */
namespace Security.Tests
{
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;
    using LANDETRO.Common.Utilities;
    using LANDETRO.SEP.Core.Telemetry.Base.Exceptions;
    using Xunit;

    public class CommonUtilitiesTests
    {
        [Fact]
        public void LocalizedExceptionKeepsItsKeyAndEventIdAcrossSerialization()
        {
            var original = new SEPTelemetryException(TelemetryErrorType.TenantIdEmpty);
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                // Serialized to memory and read back from position 0, so the copy's key and event
                // id can only come from the stream.
                formatter.Serialize(stream, original);
                stream.Position = 0;
                var copy = (SEPTelemetryException)formatter.Deserialize(stream);
                Assert.Equal("ERROR.GFISEPTELEMETRY.TenantIdEmpty", copy.GetLocalizedMessage());
                Assert.Equal((int)TelemetryErrorType.TenantIdEmpty, copy.GetMessageEventLogID());
            }
        }

        [Fact]
        public void LoggerWritesFormattedLinesToTheTraceListeners()
        {
            var writer = new StringWriter();
            var listener = new TextWriterTraceListener(writer);
            // The listener is taken out in finally, so later tests do not write to this writer.
            Trace.Listeners.Add(listener);
            try
            {
                Logger.Error("tenant {0} failed", "Telemetry", "acme");
                // No format arguments are given here, and the braces must come through as written.
                Logger.Info("literal {braces} kept", "Telemetry");
                listener.Flush();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }

            string text = writer.ToString();
            Assert.Contains("Telemetry: ", text);
            Assert.Contains("[Error] tenant acme failed", text);
            Assert.Contains("literal {braces} kept", text);
        }
    }
}
