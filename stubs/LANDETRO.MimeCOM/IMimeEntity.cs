// Stands in for the IMimeEntity COM interface of the native MIME library (mimecom.dll).
namespace LANDETRO.MimeCOM
{
    /// <summary>
    /// One part of a MIME message: its headers, and either its child parts or its data.
    /// </summary>
    public interface IMimeEntity
    {
        /// <summary>
        /// The headers of that name, in order; an index past the last one gives null.
        /// </summary>
        IHeaderFieldCollection GetHeader(string name);

        /// <summary>
        /// Replaces the first header of that name, or adds it.
        /// </summary>
        void SetHeader(string name, string value);

        /// <summary>
        /// Adds a child part of the given content type to this multipart entity.
        /// </summary>
        IMimeEntity AddBodyPart(string contentType);

        /// <summary>
        /// A COM IStream on the part's data, before transfer encoding.
        /// </summary>
        object GetData();

        bool IsMultipart { get; }

        IMimeEntityCollection Children { get; }

        string FileName { get; }

        /// <summary>
        /// The media type and subtype, without parameters (text/plain when the part names none).
        /// </summary>
        string ContentType { get; }
    }
}
