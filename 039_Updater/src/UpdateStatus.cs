/*
 * Four update categories, numbered 0 to 3 in declaration order.
 */
namespace Updater
{
    public enum UpdateStatus
    {
        Critical,
        Important,
        Enhancement,
        MajorUpgrade
    }
}
