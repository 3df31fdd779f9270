// Stands in for the header list that the native MIME library (mimecom.dll) hands out.
namespace LANDETRO.MimeCOM
{
    public interface IHeaderFieldCollection
    {
        /// <summary>
        /// Null past the last header.
        /// </summary>
        IHeaderField this[int index] { get; }
    }
}
