// ReSharper disable CheckNamespace
namespace LANDETRO.SEP.Core.Licensing
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// The kind of host a licensed device is, as usage is reported by host type.
    /// </summary>
    internal enum DeviceType
    {
        WindowsServer,
        WindowsWorkstation,
        Unknown
    }
}
