/*
 * Drives the troubleshooter's collection engine through the wizard's static state. Each test
 * creates a temp root with a source folder holding two log files, and a fresh Generator is put
 * into WizardStatics.GENERATOR. WriteProductConfig places productConfig.xml in the base directory,
 * naming the upload URL, the FTP fallback, the output folder under the root, and the source folder
 * to copy. Watch records the generator's events in arrival order and releases the test on
 * completion, failure or finished cancellation. WizardStatics, Statics.GLOBAL_STATUS and Archive's
 * fields are static, so every value a test relies on is set inside that test.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading;
using TroubleShooter.Core;
using TroubleShooter.UI;
using Xunit;
using static Tests.Shared.TestEnvironment;

namespace DesktopTools.Tests
{
    /// <summary>
    /// The troubleshooter wizard's jobs through its own classes where they load without WPF: the
    /// shipped page flow and its events (WizardStatics), the pages' view models, and the collection
    /// engine they drive. The progress page's code-behind (info.xml, AllowCompressUpload) is WPF, so
    /// its two calls are made here as it makes them.
    /// </summary>
    public class TroubleShooterEngineTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own root, so output folders and archives never collide
        /// between tests.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "troubleshooter-" + Guid.NewGuid().ToString("N"));
        private readonly string source;
        /// <summary>
        /// Events come from the generator's own threads, so a concurrent queue is used; its enqueue
        /// order is the sequence the tests assert.
        /// </summary>
        private readonly ConcurrentQueue<string> events = new ConcurrentQueue<string>();
        /// <summary>
        /// Only the three terminal events set this; "cancelling" does not, because a
        /// cancelled-completed event follows it.
        /// </summary>
        private readonly ManualResetEventSlim finished = new ManualResetEventSlim(false);

        public TroubleShooterEngineTests()
        {
            source = Path.Combine(root, "source");
            // One file sits at the top and one in a subfolder, so the recursive copy can be seen
            // in the archive as Core/service.log and Core/sub/web.log.
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "service.log"), "service log");
            File.WriteAllText(Path.Combine(source, "sub", "web.log"), "web log");
            // A new generator per test means handlers attached by Watch in an earlier test are not
            // on this one.
            WizardStatics.GENERATOR = new Generator();
        }

        public void Dispose()
        {
            // File.Delete does not throw when the file is absent, so tests that never wrote the
            // config still dispose cleanly.
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "productConfig.xml"));
            Directory.Delete(root, true);
        }

        private void WriteProductConfig(string uploadUrl, string fileSource)
        {
            // The values are put into the XML as they are; Folder="Core" becomes the archive's
            // folder name, and the ManualFTP values are the ones the failure page shows.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "productConfig.xml"),
                "<Product><ProductID>AlraDex</ProductID><TargetFolder>" + Path.Combine(root, "out") + "</TargetFolder>" +
                "<Upload><Url>" + uploadUrl + "</Url><ManualFTP><Server>127.0.0.1</Server><Port>21</Port><User>logcollector</User></ManualFTP></Upload>" +
                "<FileCopyProcesses><Files Folder=\"Core\" Source=\"" + fileSource + "\" Recursive=\"true\" /></FileCopyProcesses>" +
                "</Product>");
        }

        private void Watch(Generator generator)
        {
            generator.ActionsCompleted += (s, e) => events.Enqueue("actions");
            generator.CompressionCompleted += (s, e) => events.Enqueue("compression");
            generator.UploadCompleted += (s, e) => events.Enqueue("upload");
            // Failure also sets the event, so a failed run ends the wait at once instead of
            // running to the timeout.
            generator.ProcessCompleted += (s, e) => { events.Enqueue("completed"); finished.Set(); };
            generator.ProcessFailed += (s, e) => { events.Enqueue("failed"); finished.Set(); };
            generator.ProcessCancelled += (s, e) => events.Enqueue("cancelling");
            generator.ProcessCancelledCompleted += (s, e) => { events.Enqueue("cancelled"); finished.Set(); };
        }

        private static CustomerViewModel EnterCustomer()
        {
            // Creating the view model sets WizardStatics.CUSTOMER, as the first test's assert
            // shows, so callers may ignore the return value.
            return new CustomerViewModel { Email = "jane@example.com", LastName = "Doe", Problem = "agents offline" };
        }

        /// <summary>As ProgressPage.LaunchSaveCustomerData: info.xml into the target folder, then compression.</summary>
        private static void SaveCustomerData()
        {
            Generator generator = WizardStatics.GENERATOR;
            // Archive.CUSTOMER and the customer's ProductID are set before the info.xml is
            // written, so the file carries the product ID from productConfig.xml.
            Archive.CUSTOMER = WizardStatics.CUSTOMER.Email;
            WizardStatics.CUSTOMER.ProductID = generator.ProductModel.ProductID;
            WizardStatics.CUSTOMER.Language = Languages.EN;
            // Writing into the target folder puts info.xml at the root of the archive, next to the
            // Core folder.
            generator.SaveInfoXml(WizardStatics.CUSTOMER, typeof(CustomerData), Path.Combine(generator.ProductModel.TargetFolder, "info.xml"));
            // In the asserted event order, compression comes after this call, so info.xml is
            // already in place when the archive is made.
            generator.AllowCompressUpload();
        }

        [Fact]
        public void ShippedWizardFlow_CollectsZipsAndUploads_AndTheSuccessPageShowsTheFolder()
        {
            // A free port keeps the listener from clashing with anything else on the machine.
            int port = FreePort();
            string url = "http://127.0.0.1:" + port + "/logcollector/";
            WriteProductConfig(url, source);
            byte[] received = null;
            string receivedPath = null;
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(url);
                listener.Start();
                // Only one context is requested, so exactly one upload request is answered; it
                // captures the body and path and replies 201.
                listener.BeginGetContext(ar =>
                {
                    var context = listener.EndGetContext(ar);
                    using (var body = new MemoryStream())
                    {
                        context.Request.InputStream.CopyTo(body);
                        received = body.ToArray();
                    }
                    receivedPath = context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath;
                    context.Response.StatusCode = 201;
                    context.Response.Close();
                }, null);

                // As MainWindow: the page flow from the shipped uiConfig.xml.
                WizardStatics.UI_MODEL = (WizardUIModel)Utilities.Load(typeof(WizardUIModel), "uiConfig.xml", true);
                Assert.Equal(new[] { "IntroPage", "CustomerPage", "ControllerPage", "ProgressPage" },
                    WizardStatics.UI_MODEL.WizardFlow.Select(p => p.PageType.Substring(p.PageType.LastIndexOf('.') + 1)));

                // Intro page: Initialize reads productConfig.xml and makes the output folder.
                WizardStatics.EvaluateEvent();
                Assert.Equal(STATUS.INITIALISING, Statics.GLOBAL_STATUS);
                Assert.True(Directory.Exists(WizardStatics.GENERATOR.ProductModel.TargetFolder));

                // Customer page: its view model becomes the wizard's customer; Upload ticked.
                CustomerViewModel customer = EnterCustomer();
                Assert.False(customer.IsErrorLogged);
                Assert.Equal("jane@example.com", WizardStatics.CUSTOMER.Email);
                Archive.UPLOAD = true;
                WizardStatics.EvaluateEvent();
                Assert.Equal(STATUS.INITIALISING, Statics.GLOBAL_STATUS);

                // Controller page (skipped): no event; progress page: Generate starts the collection.
                WizardStatics.EvaluateEvent();
                Watch(WizardStatics.GENERATOR);
                WizardStatics.EvaluateEvent();
                var progress = new ProgressPageViewModel();
                // UpdateView copies the generator's target folder into the view model, which is
                // what the page displays.
                progress.UpdateView();
                Assert.Equal(WizardStatics.GENERATOR.ProductModel.TargetFolder, progress.TargetFolder);
                SaveCustomerData();
                // If no terminal event arrives within 60 seconds, Wait returns false and the test
                // fails instead of hanging.
                Assert.True(finished.Wait(TimeSpan.FromSeconds(60)));

                Assert.Equal(STATUS.SUCCESS, Statics.GLOBAL_STATUS);
                Assert.Equal(new[] { "actions", "compression", "upload", "completed" }, events.ToArray());
                Assert.Equal(100, WizardStatics.GENERATOR.Progress);
                // The upload is a PUT to the URL's path with the archive's file name appended.
                Assert.Equal("PUT /logcollector/" + Path.GetFileName(WizardStatics.GENERATOR.ProductModel.Archive), receivedPath);

                var success = new SuccessFinishPageViewModel();
                success.UpdateView();
                Assert.Equal(WizardStatics.GENERATOR.ProductModel.TargetFolder, success.TargetFolder);
                Assert.False(success.ShowReview);
                Assert.False(success.DisplayWarnings);
                Assert.Equal(TroubleShooter.UI.Properties.Resources.Msg_NoWarnings, new WarningsPageViewModel().MessageDisplay);
            }

            // received is still null if the upload never reached the listener, and the
            // MemoryStream constructor then throws.
            using (var zip = new ZipArchive(new MemoryStream(received)))
            {
                // Separators are normalised and the names sorted, so the comparison depends on
                // neither the zip's path style nor its entry order.
                var names = zip.Entries.Select(e => e.FullName.Replace('\\', '/')).OrderBy(n => n).ToArray();
                Assert.Equal(new[] { "Core/service.log", "Core/sub/web.log", "info.xml" }, names);
                using (var reader = new StreamReader(zip.GetEntry("info.xml").Open()))
                {
                    string info = reader.ReadToEnd();
                    Assert.Contains("<Email>jane@example.com</Email>", info);
                    Assert.Contains("<ProductID>AlraDex</ProductID>", info);
                }
            }
        }

        [Fact]
        public void CustomerPage_KeepsTheWizardUntilTheRequiredDetailsAreGiven()
        {
            // A blank view model is already in error, and its indexer gives the message for the
            // named property.
            var vm = new CustomerViewModel();
            Assert.True(vm.IsErrorLogged);
            Assert.Equal(TroubleShooter.UI.Properties.Resources.Required_Email, vm["Email"]);

            vm.Email = "not an address";
            vm.LastName = "Doe";
            vm.Problem = "agents offline";
            Assert.True(vm.IsErrorLogged);
            Assert.Equal(TroubleShooter.UI.Properties.Resources.EmailInvalidToolTip, vm["Email"]);

            vm.Email = "jane@example.com";
            Assert.False(vm.IsErrorLogged);

            // An existing case needs its number instead of a description.
            vm.IsExistingCase = true;
            Assert.True(vm.IsErrorLogged);
            Assert.Equal(TroubleShooter.UI.Properties.Resources.Required_CaseNumber, vm["CaseNumber"]);
            // Once it is an existing case, Problem is no longer required and its indexer returns
            // the empty string.
            Assert.Equal(string.Empty, vm["Problem"]);
            vm.CaseNumber = "123456";
            Assert.False(vm.IsErrorLogged);
        }

        [Fact]
        public void ControllerTaskWithoutSignInAndRefusedUpload_EndOnTheFailurePageWithItsWarning()
        {
            // Nothing listens on the upload port.
            WriteProductConfig("http://127.0.0.1:" + FreePort() + "/logcollector/", source);
            Generator generator = WizardStatics.GENERATOR;
            // Init is called directly, standing in for the intro page's event.
            generator.Init();
            EnterCustomer();

            // The device-selection page hands its helper to the generator as a custom task.
            var controller = new ControllerViewModel();
            controller.AddAlraDexCustomTask();
            CustomTask task = generator.ProductModel.CustomTasks.Single();
            Assert.Same(controller.GetAlraDexHelper(), task.AssemblyObject);
            Assert.Equal("AlraDex Devices", task.Folder);

            Archive.UPLOAD = true;
            Watch(generator);
            // Launch runs on its own thread as the progress page starts it, while the test thread
            // writes info.xml and allows compression.
            new Thread(generator.Launch).Start();
            SaveCustomerData();
            Assert.True(finished.Wait(TimeSpan.FromSeconds(60)));

            Assert.Equal(STATUS.FAIL, Statics.GLOBAL_STATUS);
            // No upload event is raised; the failure follows compression.
            Assert.Equal(new[] { "actions", "compression", "failed" }, events.ToArray());
            Assert.Equal(TASK_STATUS.FAILED, task.Status);

            var failure = new FailureFinishPageViewModel();
            failure.UpdateView();
            // The failure page names the archive that was kept on disk and the FTP details from
            // productConfig.xml for a manual upload.
            Assert.Equal(Path.GetFileName(generator.ProductModel.Archive), failure.ArchiveName);
            Assert.True(File.Exists(generator.ProductModel.Archive));
            Assert.Equal("127.0.0.1", failure.FtpServer);
            Assert.Equal(21, failure.FtpPort);
            Assert.Equal("logcollector", failure.FtpUsername);
            // The warnings text names the failed custom task's folder.
            Assert.Contains("AlraDex Devices", new WarningsPageViewModel().MessageDisplay);
        }

        [Fact]
        public void ProgressPageCancel_EndsCancelledWithoutArchive()
        {
            // The upload address is never contacted, because the run is cancelled before
            // compression.
            WriteProductConfig("http://127.0.0.1:1/logcollector/", source);
            Generator generator = WizardStatics.GENERATOR;
            generator.Init();
            Watch(generator);
            new Thread(generator.Launch).Start();
            // The result of SpinUntil is not checked; if actions never complete, the later wait or
            // sequence assert fails instead.
            SpinWait.SpinUntil(() => events.Contains("actions"), TimeSpan.FromSeconds(60));

            new ProgressPageViewModel().Cancel.Execute(null);
            Assert.True(finished.Wait(TimeSpan.FromSeconds(60)));

            Assert.Equal(STATUS.CANCEL_FINISH, Statics.GLOBAL_STATUS);
            // Neither compression nor upload runs, so the archive path is never set and stays
            // null.
            Assert.Equal(new[] { "actions", "cancelling", "cancelled" }, events.ToArray());
            Assert.Null(generator.ProductModel.Archive);
            var cancelled = new CancelledFinishPageViewModel();
            cancelled.UpdateView();
            Assert.Equal(generator.ProductModel.TargetFolder, cancelled.TargetFolder);
        }
    }
}
