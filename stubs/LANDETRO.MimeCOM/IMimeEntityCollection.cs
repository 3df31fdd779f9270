// Stands in for the IMimeEntityCollection COM interface of the native MIME library (mimecom.dll).
namespace LANDETRO.MimeCOM
{
    using System.Collections;

    public interface IMimeEntityCollection : IEnumerable
    {
        int Length { get; }

        IMimeEntity this[int index] { get; }
    }
}
