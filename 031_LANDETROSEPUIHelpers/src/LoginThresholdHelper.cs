/*
 * Counts login requests per user name, per IP address and in total in one shared concurrent
 * dictionary, and reports when any count passes its limit. A timer clears all counts every minute,
 * so each limit applies per one-minute window.
 */
using System.Collections.Concurrent;
using System.Threading;

namespace LANDETRO.SEP.UI.Helpers
{
    public static class LoginThresholdHelper
    {
        const int TotalRequestCount = 100;
        const int IPAdddressRequestCount = 10;
        const int UserNameRequestCount = 10;
        const string TotalCountString = "TotalRequestCount";
        private static Timer cleanUpTimer;
        private static ConcurrentDictionary<string, int> requestStoreage;

        static LoginThresholdHelper()
        {
            requestStoreage = new ConcurrentDictionary<string, int>();
            cleanUpTimer = new Timer(CleanUpRequests, null, 1000 * 60, 1000 * 60);
        }

        internal static void CleanUpRequests(object state)
        {
            requestStoreage.Clear();
        }

        public static bool AddAndCheckInValidValidRequest(string userName, string ipAddress)
        {
            int userNameCount = requestStoreage.AddOrUpdate(userName, 1, (k, v) => v + 1);
            int ipAddressCount = requestStoreage.AddOrUpdate(ipAddress, 1, (k, v) => v + 1);

            int totalCount = requestStoreage.AddOrUpdate(TotalCountString, 1, (k, v) => v + 1);

            // Example: the eleventh call for one user name within a window gets 11 from
            // AddOrUpdate, which exceeds 10, so this returns true even while the IP and total
            // counts are under their limits.
            return userNameCount > UserNameRequestCount ||
                ipAddressCount > IPAdddressRequestCount ||
                totalCount > TotalRequestCount;

        }
    }
}
