namespace TroubleShooter.Core
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Xml.Serialization;

    /// <summary>
    /// The collection engine the wizard drives. Init reads productConfig.xml and makes the output
    /// folder of the run; Launch runs every task, waits until the wizard has saved its info.xml
    /// (AllowCompressUpload), zips the folder and, when Archive.UPLOAD is set, puts the archive to the
    /// upload address. Statics.GLOBAL_STATUS and the events tell the wizard each stage; Progress
    /// counts half for the tasks, a quarter each for compression and upload.
    /// </summary>
    public class Generator
    {
        private const string ConfigFile = "productConfig.xml";

        private CancellationTokenSource cancellation = new CancellationTokenSource();
        private ManualResetEventSlim compressAllowed = new ManualResetEventSlim(false);
        private int progress;
        private int activeTasks;
        private volatile bool running;

        public event EventHandler ProgressChanged;
        public event EventHandler ActionsCompleted;
        public event EventHandler CompressionCompleted;
        public event EventHandler UploadCompleted;
        public event EventHandler ProcessCancelled;
        public event EventHandler ProcessCancelledCompleted;
        public event EventHandler UploadCancelled;
        public event EventHandler CompressionCancelled;
        public event EventHandler ProcessFailed;
        public event EventHandler ProcessCompleted;

        public ProductModel ProductModel { get; private set; }

        /// <summary>
        /// Progress of the run, 0 to 100.
        /// </summary>
        public int Progress
        {
            get { return progress; }
        }

        /// <summary>
        /// Tasks of the run not finished yet.
        /// </summary>
        public int ActiveTroubleshootingTasks
        {
            get { return activeTasks; }
        }

        /// <summary>
        /// Reads the product's configuration and creates the output folder of this run.
        /// </summary>
        public void Init()
        {
            Statics.GLOBAL_STATUS = STATUS.INITIALISING;
            cancellation = new CancellationTokenSource();
            compressAllowed = new ManualResetEventSlim(false);
            progress = 0;

            var model = (ProductModel)Utilities.Load(typeof(ProductModel), ConfigFile, true);
            string root = Environment.ExpandEnvironmentVariables(model.TargetFolder);
            model.TargetFolder = Path.Combine(root, string.Format("{0}_{1:yyyyMMdd-HHmmss}", model.ProductID, DateTime.Now));
            Directory.CreateDirectory(model.TargetFolder);
            ProductModel = model;
            Log.Info(string.Format("Generator initialised, target={0}", model.TargetFolder));
        }

        /// <summary>
        /// Runs the collection to its end; the wizard calls it on a thread of its own.
        /// </summary>
        public void Launch()
        {
            running = true;
            CancellationToken ct = cancellation.Token;
            Func<EventHandler> cancelledEvent = () => ProcessCancelledCompleted;
            try
            {
                SetStatus(STATUS.PROGRESS, ct);
                RunTasks(ct);
                SetStatus(STATUS.ACTIONS, ct);
                Raise(ActionsCompleted);

                // The wizard writes info.xml into the folder first.
                compressAllowed.Wait(ct);

                cancelledEvent = () => CompressionCancelled;
                SetStatus(STATUS.COMPRESS, ct);
                ProductModel.Archive = Archive.Create(ProductModel);
                ct.ThrowIfCancellationRequested();
                progress = 75;
                Raise(CompressionCompleted);

                if (Archive.UPLOAD)
                {
                    cancelledEvent = () => UploadCancelled;
                    Upload(ct);
                    progress = 100;
                    Raise(UploadCompleted);
                }
                progress = 100;
                Statics.GLOBAL_STATUS = STATUS.SUCCESS;
                Log.Info(string.Format("Collection completed, archive={0}", ProductModel.Archive));
                Raise(ProcessCompleted);
            }
            catch (Exception ex) when (ct.IsCancellationRequested)
            {
                Log.Info(string.Format("Collection cancelled: {0}", ex.Message));
                Statics.GLOBAL_STATUS = STATUS.CANCEL_FINISH;
                Raise(cancelledEvent());
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("Collection failed: {0}", ex));
                Statics.GLOBAL_STATUS = STATUS.FAIL;
                Raise(ProcessFailed);
            }
            finally
            {
                running = false;
            }
        }

        /// <summary>
        /// Stops a running collection; the run ends with the cancelled event of its stage.
        /// </summary>
        public void Cancel()
        {
            if (running && !cancellation.IsCancellationRequested)
            {
                Raise(ProcessCancelled);
                cancellation.Cancel();
            }
        }

        /// <summary>
        /// Lets the run go on from the tasks to compression and upload.
        /// </summary>
        public void AllowCompressUpload()
        {
            compressAllowed.Set();
        }

        /// <summary>
        /// Writes the customer's details as XML into the output folder.
        /// </summary>
        public void SaveInfoXml(object data, Type type, string path)
        {
            using (var stream = File.Create(path))
            {
                new XmlSerializer(type).Serialize(stream, data);
            }
        }

        private void RunTasks(CancellationToken ct)
        {
            var tasks = ProductModel.AllTasks().ToList();
            activeTasks = tasks.Count;
            Raise(ProgressChanged);
            int done = 0;
            Parallel.ForEach(tasks, new ParallelOptions { CancellationToken = ct }, task =>
            {
                task.Status = TASK_STATUS.RUNNING;
                try
                {
                    task.Run(ProductModel, task.TargetPath(ProductModel), ct);
                    if (task.Status == TASK_STATUS.RUNNING)
                    {
                        task.Status = TASK_STATUS.COMPLETED;
                    }
                }
                catch (OperationCanceledException)
                {
                    task.Status = TASK_STATUS.CANCELED;
                }
                catch (Exception ex)
                {
                    task.Status = TASK_STATUS.FAILED;
                    task.Message = string.Format("{0} ({1}): {2}", task.GetType().Name, task.Folder, ex.Message);
                    Log.Warn(string.Format("Task failed: {0}", ex));
                }
                Interlocked.Decrement(ref activeTasks);
                progress = Interlocked.Increment(ref done) * 50 / tasks.Count;
                Raise(ProgressChanged);
            });
            ct.ThrowIfCancellationRequested();
        }

        private void Upload(CancellationToken ct)
        {
            string file = ProductModel.Archive;
            var request = (HttpWebRequest)WebRequest.Create(ProductModel.Upload.Url.TrimEnd('/') + "/" + Uri.EscapeDataString(Path.GetFileName(file)));
            request.Method = "PUT";
            request.ContentType = "application/zip";
            request.ContentLength = new FileInfo(file).Length;
            request.AllowWriteStreamBuffering = false;
            using (ct.Register(request.Abort))
            {
                using (var input = File.OpenRead(file))
                using (var output = request.GetRequestStream())
                {
                    input.CopyTo(output);
                }
                using (request.GetResponse())
                {
                }
            }
        }

        private void SetStatus(STATUS status, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            Statics.GLOBAL_STATUS = status;
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
