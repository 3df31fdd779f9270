namespace TroubleShooter.Core.CustomTasks
{
    using System.Threading;

    /// <summary>
    /// Work of a <see cref="CustomTask"/>. It writes into the target folder of the model and reports
    /// a failure through the task's Status and Message.
    /// </summary>
    public interface ICustomTask
    {
        void Execute(ProductModel model, CustomTask customTask, CancellationToken ct);
    }
}
