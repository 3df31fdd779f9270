/*
 * Declares a Cdecl delegate that unmanaged code can call to report progress for an operation.
 */
using System.Runtime.InteropServices;

namespace Updater
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ProgressCallback(OperationType operationType, int progress);
}
