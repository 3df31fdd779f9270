/*
 * Tests the updater's managed tools against the native update engine. Each test builds a fresh
 * UpdatesFolder, and the engine finds that folder's updates and state directories through
 * environment variables. The UpdaterTool tests follow the path check, list, download and install,
 * with each later step using the entries an earlier GetNewUpdates returned. Progress reports go
 * into a list that the test then searches. The IndependentUpdaterTool tests read the outcome back
 * through new UpdateSettings objects instead of a callback.
 */
namespace Updater.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Xunit;

    public class UpdaterToolTests
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so each test starts with an empty
        /// list.
        /// </summary>
        private readonly List<Tuple<OperationType, int>> progress = new List<Tuple<OperationType, int>>();

        private UpdaterTool NewTool()
        {
            // Each report is kept as an (operation, value) pair, and the tests look for the value
            // 100 of the phase they ran.
            return new UpdaterTool((operation, value) => progress.Add(Tuple.Create(operation, value)));
        }

        [Fact]
        public async Task Check_FindsAnUpdateInTheFolder()
        {
            using (UpdatesFolder folder = new UpdatesFolder())
            using (UpdaterTool tool = NewTool())
            {
                // An empty updates folder gives false, yet the same tool then finds the update
                // added afterwards, so the folder is read again on each call.
                Assert.False(await tool.Check());

                folder.Add("Hotfix 1", 101, "hotfix101.bin", "Critical");

                Assert.True(await tool.Check());
                Assert.Contains(Tuple.Create(OperationType.Checking, 100), progress);
            }
        }

        [Fact]
        public async Task GetNewUpdates_ListsTheFolderByPatchNumber()
        {
            using (UpdatesFolder folder = new UpdatesFolder())
            using (UpdaterTool tool = NewTool())
            {
                // Patch 102 is added first, so the expected order 101, 102 comes from the patch
                // number and not from the order of adding.
                byte[] payload = folder.Add("Hotfix 2", 102, "hotfix102.bin", "Enhancement", "2026-12-01");
                folder.Add("Hotfix 1", 101, "hotfix101.bin", "Critical");

                UpdateEntry[] updates = await tool.GetNewUpdates();

                Assert.Equal(new[] { 101, 102 }, updates.Select(u => u.patchNumber));
                UpdateEntry second = updates[1];
                Assert.Equal("Hotfix 2", second.name);
                Assert.Equal("Security", second.productName);
                Assert.Equal("binaries", second.sectionID);
                Assert.Equal("hotfix102.bin", second.fileName);
                Assert.Equal("Fixes of Hotfix 2", second.description);
                Assert.Equal(UpdateStatus.Enhancement, second.updateStatus);
                // Add sizes the payload as 100 plus the patch number, so for patch 102 the
                // expected size is 202 bytes.
                Assert.Equal(payload.Length, second.updateSize);
                // The descriptor's date is read as UTC midnight and reported in local time.
                Assert.Equal(new DateTime(2026, 12, 1, 0, 0, 0, DateTimeKind.Utc).ToLocalTime(), second.date);
                Assert.Matches("^[0-9a-f]{8}$", second.checksum);
            }
        }

        [Fact]
        public async Task Download_CopiesTheListedUpdates()
        {
            using (UpdatesFolder folder = new UpdatesFolder())
            using (UpdaterTool tool = NewTool())
            {
                byte[] payload = folder.Add("Hotfix 1", 101, "hotfix101.bin", "Critical");

                await tool.Download(await tool.GetNewUpdates());

                // The download lands in the state folder's downloads directory under the listed
                // file name, with the same bytes.
                Assert.Equal(payload, File.ReadAllBytes(Path.Combine(folder.State, "downloads", "hotfix101.bin")));
                Assert.Contains(Tuple.Create(OperationType.Downloading, 100), progress);
            }
        }

        [Fact]
        public async Task Install_RecordsTheUpdateAsInstalledAndNoLongerNew()
        {
            using (UpdatesFolder folder = new UpdatesFolder())
            using (UpdaterTool tool = NewTool())
            {
                folder.Add("Hotfix 1", 101, "hotfix101.bin", "Critical");
                UpdateEntry[] updates = await tool.GetNewUpdates();
                await tool.Download(updates);

                // Install takes the same entries that were downloaded. Afterwards the update must
                // show as installed and drop out of both Check and GetNewUpdates.
                await tool.Install(updates);

                Assert.False(await tool.Check());
                Assert.Empty(await tool.GetNewUpdates());
                using (UpdateSettings settings = new UpdateSettings())
                {
                    UpdateEntry installed = Assert.Single(settings.InstalledUpdates);
                    Assert.Equal("Hotfix 1", installed.name);
                    Assert.Equal(101, installed.patchNumber);
                    Assert.Equal(updates[0].checksum, installed.checksum);
                    Assert.StartsWith("Installed ", installed.updateInfo);
                }
                Assert.Contains(Tuple.Create(OperationType.Installing, 100), progress);
            }
        }

        [Fact]
        public async Task NativeFailures_SurfaceAsExceptions()
        {
            using (UpdatesFolder folder = new UpdatesFolder())
            using (UpdaterTool tool = NewTool())
            {
                folder.Add("Hotfix 1", 101, "hotfix101.bin", "Critical");
                UpdateEntry[] updates = await tool.GetNewUpdates();

                // Installing what was never downloaded.
                Exception notDownloaded = await Assert.ThrowsAnyAsync<Exception>(() => tool.Install(updates));
                // The steps run in this order because the later ones change the setup: the entries
                // are used before their checksum is altered, and the updates folder is deleted
                // last. Each failure is identified by its HResult.
                Assert.Equal(unchecked((int)0x80070002), notDownloaded.HResult);

                // A checksum that is not the payload's: nothing is downloaded.
                updates[0].checksum = "00000000";
                // Download must fail on the checksum before any file is written, which the
                // File.Exists check below confirms.
                Exception tampered = await Assert.ThrowsAnyAsync<Exception>(() => tool.Download(updates));
                Assert.Equal(unchecked((int)0x8007000D), tampered.HResult);
                Assert.False(File.Exists(Path.Combine(folder.State, "downloads", "hotfix101.bin")));

                // No folder of updates to answer from.
                Directory.Delete(folder.Updates, true);
                // Only the updates folder is removed and Root remains, so the Dispose of
                // UpdatesFolder can still delete it.
                await Assert.ThrowsAnyAsync<Exception>(() => tool.Check());
            }
        }

        [Fact]
        public void IndependentUpdater_InstallsEveryNewUpdateInTheBackground()
        {
            using (UpdatesFolder folder = new UpdatesFolder())
            {
                folder.Add("Hotfix 1", 101, "hotfix101.bin", "Critical");
                folder.Add("Hotfix 2", 102, "hotfix102.bin", "Important");
                using (UpdateSettings settings = new UpdateSettings())
                {
                    Assert.Equal(UpdateSettings.UpdaterStatus.StatusType.None, settings.Status.value);
                }

                IndependentUpdaterTool.Start(false);

                UpdateSettings.UpdaterStatus status = null;
                // Up to 100 polls 50 ms apart, about five seconds of waiting, leaving the loop on
                // the first status other than inProgress.
                for (int i = 0; i < 100; i++)
                {
                    // Status is read once per UpdateSettings, so each poll takes a new one.
                    using (UpdateSettings settings = new UpdateSettings())
                    {
                        status = settings.Status;
                    }
                    if (status.value != UpdateSettings.UpdaterStatus.StatusType.inProgress)
                    {
                        break;
                    }
                    Thread.Sleep(50);
                }

                Assert.Equal(UpdateSettings.UpdaterStatus.StatusType.Success, status.value);
                using (UpdateSettings settings = new UpdateSettings())
                {
                    // Both added updates must be recorded, not just the first.
                    Assert.Equal(new[] { "Hotfix 1", "Hotfix 2" }, settings.InstalledUpdates.Select(u => u.name));
                }
            }
        }

        [Fact]
        public void IndependentUpdater_DoesNotStartWhileAnUpdateIsInProgress()
        {
            using (UpdatesFolder folder = new UpdatesFolder())
            {
                // The UpdatesFolder constructor creates only the updates folder, so the state
                // folder is created here before its status file is written.
                Directory.CreateDirectory(folder.State);
                // Writes a status file that this test treats as an installation under way, so a
                // start must be refused.
                File.WriteAllText(Path.Combine(folder.State, "status.txt"), "1\nInstalling updates\n");

                // Start reports the refusal as a plain Exception with this message.
                Exception ex = Assert.Throws<Exception>(() => IndependentUpdaterTool.Start(true));
                Assert.Equal("Failed to start updater independently!", ex.Message);
            }
        }
    }
}
