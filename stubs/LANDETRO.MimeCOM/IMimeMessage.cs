// Stands in for the IMimeMessage COM interface of the native MIME library (mimecom.dll).
namespace LANDETRO.MimeCOM
{
    using IStream = System.Runtime.InteropServices.ComTypes.IStream;

    /// <summary>
    /// A whole MIME message. The same object is also its root <see cref="IMimeEntity"/>.
    /// </summary>
    public interface IMimeMessage
    {
        /// <summary>
        /// When set, the saved message carries a MIME-Version header.
        /// </summary>
        bool MimeFormatted { get; set; }

        /// <summary>
        /// Adds a part to the message. A message that is not yet multipart/mixed becomes one, its
        /// former content moving into the first part.
        /// </summary>
        IMimeEntity AddAttachment(string contentType, string fileName, bool inline);

        /// <summary>
        /// Writes the message in MIME form; without headers only the content is written.
        /// </summary>
        void Save(IStream stream, bool includeHeaders);

        /// <summary>
        /// Replaces the message with the MIME message read from the stream.
        /// </summary>
        void Load(IStream stream);
    }
}
