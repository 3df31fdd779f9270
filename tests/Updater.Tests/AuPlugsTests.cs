/*
 * Calls the AuPlugs plug-ins' DoWork directly with a Hashtable of parameters and a recording
 * IAUCoreContext, and captures what they print to the console. The Hashtable carries inputs such
 * as ENGINEID and the download folder into a plug-in and brings its results, such as
 * UPDATEFINALSTATE, back out. The context records each state change as 'engine:state' in call
 * order. The Notify test shows the same table also carrying License's result on to Notify.
 */
namespace Updater.Tests
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using LANDETRO.Common.AutoUpdate.Base;
    using Xunit;

    public class AuPlugsTests
    {
        private sealed class CoreContext : IAUCoreContext
        {
            /// <summary>
            /// The list keeps call order, so the tests check both which states were sent and their
            /// sequence.
            /// </summary>
            public readonly List<string> States = new List<string>();

            public void UpdateState(string engineId, UPDATESTATE state, object data)
            {
                States.Add(engineId + ":" + state);
            }
        }

        /// <summary>
        /// Swaps Console.Out for a StringWriter while the action runs. The finally puts the
        /// previous writer back even when the action throws, so later tests do not keep writing
        /// into the buffer.
        /// </summary>
        private static string CaptureConsole(Action action)
        {
            TextWriter original = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(original);
            }
            return writer.ToString();
        }

        [Fact]
        public void Updater_DoWork_ListsTheDownloadFolderAndSetsTheUpdateState()
        {
            // The temporary folder is unique to this run and holds one file, and the finally
            // removes it with its contents.
            string folder = Path.Combine(Path.GetTempPath(), "AuPlugs.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "hotfix101.bin"), "payload");
                Hashtable parm = new Hashtable { { "ENGINEID", "engine-1" }, { "DOWNLOADFINALUPDATEDIRECTORY", folder } };
                CoreContext context = new CoreContext();

                string output = CaptureConsole(() => new AuPlugs.Updater().DoWork(parm, context));

                Assert.Contains(Path.Combine(folder, "hotfix101.bin"), output);
                // A successful run sets UPDATEFINALSTATE to SUCCESS_UPDATED and the error entry to
                // an empty string.
                Assert.Equal(UPDATEFINALSTATE.SUCCESS_UPDATED, parm["UPDATEFINALSTATE"]);
                Assert.Equal("", parm["UPDATEFINALSTATEERROR"]);
                Assert.Equal(new[] { "engine-1:UPDATE_STARTED", "engine-1:UPDATE_ENDED" }, context.States);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void Updater_DoWork_WithoutDownloadFolder_SetsNoUpdateStateButEnds()
        {
            Hashtable parm = new Hashtable { { "ENGINEID", "engine-2" } };
            CoreContext context = new CoreContext();

            string output = CaptureConsole(() => new AuPlugs.Updater().DoWork(parm, context));

            // Without the folder key the updater prints a message and sets no final state, yet
            // still records both the start and the end.
            Assert.Contains("DOWNLOADFINALUPDATEDIRECTORY not found", output);
            Assert.False(parm.Contains("UPDATEFINALSTATE"));
            Assert.Equal(new[] { "engine-2:UPDATE_STARTED", "engine-2:UPDATE_ENDED" }, context.States);
        }

        [Fact]
        public void Updater_DoWork_WithMissingDownloadFolder_ThrowsBeforeTheEnd()
        {
            Hashtable parm = new Hashtable
            {
                { "ENGINEID", "engine-3" },
                { "DOWNLOADFINALUPDATEDIRECTORY", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) }
            };
            CoreContext context = new CoreContext();

            // A folder path that does not exist makes DoWork throw DirectoryNotFoundException, and
            // only UPDATE_STARTED is recorded on this path.
            Assert.Throws<DirectoryNotFoundException>(() => CaptureConsole(() => new AuPlugs.Updater().DoWork(parm, context)));
            Assert.Equal(new[] { "engine-3:UPDATE_STARTED" }, context.States);
        }

        [Fact]
        public void Notify_DoWork_PrintsTheStatesOfTheOtherPlugins()
        {
            Hashtable parm = new Hashtable();
            // License runs first on the same table, so its final state is there for Notify.
            // DOWNLOADFINALSTATE is set by hand, and the update keys are left out.
            new AuPlugs.License().DoWork(parm, new CoreContext());
            parm["DOWNLOADFINALSTATE"] = "DOWNLOADED";

            string output = CaptureConsole(() => new AuPlugs.Notify().DoWork(parm, new CoreContext()));

            Assert.Contains("STATEPROPERTY.LICENSEFINALSTATE: LICENSE_VALID", output);
            // License's error entry exists and prints empty, while the entries that are missing
            // print a not-found line instead.
            Assert.Contains("STATEPROPERTY.LICENSEFINALSTATERROR: ", output);
            Assert.Contains("STATEPROPERTY.DOWNLOADFINALSTATE: DOWNLOADED", output);
            Assert.Contains("Property STATEPROPERTY.DOWNLOADFINALSTATEERROR not found", output);
            Assert.Contains("Property STATEPROPERTY.UPDATEFINALSTATE not found", output);
            Assert.Contains("Property STATEPROPERTY.UPDATEFINALSTATEERROR not found", output);
        }
    }
}
