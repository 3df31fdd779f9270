/*
 * Names the three kinds of operation that a progress report refers to.
 */
namespace Updater
{
    public enum OperationType
    {
        Checking,
        Downloading,
        Installing
    }
}
