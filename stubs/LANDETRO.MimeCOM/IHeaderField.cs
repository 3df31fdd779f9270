// Stands in for the IHeaderField COM interface of the native MIME library (mimecom.dll).
namespace LANDETRO.MimeCOM
{
    public interface IHeaderField
    {
        /// <summary>
        /// The decoded value of the header.
        /// </summary>
        string Value { get; }
    }
}
