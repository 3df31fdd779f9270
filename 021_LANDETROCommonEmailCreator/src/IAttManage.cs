namespace LANDETRO.Common.EmailCreator
{
    /// <summary>
    /// The calls an <see cref="AttachmentObject"/> makes on the subsystem that holds its message,
    /// each naming the attachment by its instance id.
    /// </summary>
    public interface IAttManage
    {
        int AddAttachment(int instanceId, string contentType, string fileName, bool compressed);

        string GetAttHeader(int instanceId, string sHeader);

        void SetAttHeader(int instanceId, string header, string value);

        void Write(int instanceId, string data);

        void Write(int instanceId, string data, bool writeLine);

        void Write(int instanceId, byte[] data);

        void Flush(int instanceId);

        void FreeInstance(int instanceId);
    }
}
