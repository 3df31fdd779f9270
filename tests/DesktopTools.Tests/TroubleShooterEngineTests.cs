using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading;
using TroubleShooter.Core;
using TroubleShooter.Core.CustomTasks;
using TroubleShooter.UI;
using Xunit;
using static Tests.Shared.TestEnvironment;

namespace DesktopTools.Tests
{
    /// <summary>
    /// The collection engine driven as the wizard drives it: the intro page's Initialize event, a
    /// custom task added as the controller page adds it, the progress page's Generate event on a
    /// thread of its own, then info.xml and AllowCompressUpload from the progress page.
    /// </summary>
    public class TroubleShooterEngineTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "troubleshooter-" + Guid.NewGuid().ToString("N"));
        private readonly string source;
        private readonly ConcurrentQueue<string> events = new ConcurrentQueue<string>();
        private readonly ManualResetEventSlim finished = new ManualResetEventSlim(false);

        public TroubleShooterEngineTests()
        {
            source = Path.Combine(root, "source");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "service.log"), "service log");
            File.WriteAllText(Path.Combine(source, "sub", "web.log"), "web log");
        }

        public void Dispose()
        {
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "productConfig.xml"));
            Directory.Delete(root, true);
        }

        /// <summary>A custom task as AlraDexHelper is one: writes into its folder of the target folder.</summary>
        private class NoteTask : ICustomTask
        {
            public void Execute(ProductModel model, CustomTask customTask, CancellationToken ct)
            {
                string path = Path.Combine(model.TargetFolder, customTask.Folder);
                Directory.CreateDirectory(path);
                File.WriteAllText(Path.Combine(path, "devices.txt"), "collected");
            }
        }

        private void WriteProductConfig(string uploadUrl, string fileSource)
        {
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "productConfig.xml"),
                "<Product><ProductID>AlraDex</ProductID><TargetFolder>" + Path.Combine(root, "out") + "</TargetFolder>" +
                "<Upload><Url>" + uploadUrl + "</Url></Upload>" +
                "<FileCopyProcesses><Files Folder=\"Core\" Source=\"" + fileSource + "\" Recursive=\"true\" /></FileCopyProcesses>" +
                "</Product>");
        }

        private Generator Start(bool upload)
        {
            var generator = new Generator();
            generator.Init();
            generator.ProductModel.CustomTasks.Add(new CustomTask { AssemblyName = "Tests.dll", AssemblyObject = new NoteTask(), Folder = "AlraDex Devices" });
            Archive.UPLOAD = upload;
            generator.ActionsCompleted += (s, e) => events.Enqueue("actions");
            generator.CompressionCompleted += (s, e) => events.Enqueue("compression");
            generator.UploadCompleted += (s, e) => events.Enqueue("upload");
            generator.ProcessCompleted += (s, e) => { events.Enqueue("completed"); finished.Set(); };
            generator.ProcessFailed += (s, e) => { events.Enqueue("failed"); finished.Set(); };
            generator.ProcessCancelled += (s, e) => events.Enqueue("cancelling");
            generator.ProcessCancelledCompleted += (s, e) => { events.Enqueue("cancelled"); finished.Set(); };
            Assert.Equal(STATUS.INITIALISING, Statics.GLOBAL_STATUS);
            new Thread(generator.Launch).Start();
            return generator;
        }

        private static void SaveCustomer(Generator generator)
        {
            var customer = new CustomerData { Email = "jane@example.com", LastName = "Doe", Problem = "agents offline", Language = Languages.EN };
            Archive.CUSTOMER = customer.Email;
            generator.SaveInfoXml(customer, typeof(CustomerData), Path.Combine(generator.ProductModel.TargetFolder, "info.xml"));
            generator.AllowCompressUpload();
        }

        [Fact]
        public void Collection_CollectsRunsCustomTaskZipsAndUploads()
        {
            int port = FreePort();
            string url = "http://127.0.0.1:" + port + "/logcollector/";
            WriteProductConfig(url, source);
            byte[] received = null;
            string receivedPath = null;
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(url);
                listener.Start();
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

                Generator generator = Start(true);
                SaveCustomer(generator);
                Assert.True(finished.Wait(TimeSpan.FromSeconds(30)));

                Assert.Equal(STATUS.SUCCESS, Statics.GLOBAL_STATUS);
                Assert.Equal(new[] { "actions", "compression", "upload", "completed" }, events.ToArray());
                Assert.Equal(100, generator.Progress);
                Assert.Equal(0, generator.ActiveTroubleshootingTasks);
                Assert.False(generator.ProductModel.DisplayWarnings);
                Assert.Equal(TASK_STATUS.COMPLETED, generator.ProductModel.CustomTasks[0].Status);
                Assert.Equal("PUT /logcollector/" + Path.GetFileName(generator.ProductModel.Archive), receivedPath);
                Assert.Contains("jane@example.com", generator.ProductModel.Archive);
            }

            using (var zip = new ZipArchive(new MemoryStream(received)))
            {
                var names = zip.Entries.Select(e => e.FullName.Replace('\\', '/')).OrderBy(n => n).ToArray();
                Assert.Equal(new[] { "AlraDex Devices/devices.txt", "Core/service.log", "Core/sub/web.log", "info.xml" }, names);
                using (var reader = new StreamReader(zip.GetEntry("info.xml").Open()))
                {
                    Assert.Contains("<Email>jane@example.com</Email>", reader.ReadToEnd());
                }
            }
        }

        [Fact]
        public void FailedTaskAndRefusedUpload_EndInFailureWithAWarning()
        {
            // Nothing listens on the upload port; the folder to collect does not exist.
            WriteProductConfig("http://127.0.0.1:" + FreePort() + "/logcollector/", Path.Combine(root, "missing"));
            Generator generator = Start(true);
            SaveCustomer(generator);
            Assert.True(finished.Wait(TimeSpan.FromSeconds(30)));

            Assert.Equal(STATUS.FAIL, Statics.GLOBAL_STATUS);
            Assert.Equal(new[] { "actions", "compression", "failed" }, events.ToArray());
            Assert.True(generator.ProductModel.DisplayWarnings);
            Assert.Equal(TASK_STATUS.FAILED, generator.ProductModel.FileCopyProcesses[0].Status);
            Assert.True(File.Exists(generator.ProductModel.Archive));
        }

        [Fact]
        public void CancelBeforeCompression_EndsCancelledWithoutArchive()
        {
            WriteProductConfig("http://127.0.0.1:1/logcollector/", source);
            Generator generator = Start(true);
            SpinWait.SpinUntil(() => events.Contains("actions"), TimeSpan.FromSeconds(30));

            // As the progress page's Cancel: the status first, then the generator.
            Statics.GLOBAL_STATUS = STATUS.Cancelled;
            generator.Cancel();
            Assert.True(finished.Wait(TimeSpan.FromSeconds(30)));

            Assert.Equal(STATUS.CANCEL_FINISH, Statics.GLOBAL_STATUS);
            Assert.Equal(new[] { "actions", "cancelling", "cancelled" }, events.ToArray());
            Assert.Null(generator.ProductModel.Archive);
        }
    }
}
