/*
 * Gathers static helpers used across the UI. It holds default values for user preferences and a
 * wrapper that turns gateway exceptions into UI exceptions. It also provides Trace-based logging,
 * a lazily built strings provider, and small string, Base64 and random utilities. The members are
 * independent of each other. The only shared mutable state is the strings provider instance and
 * the random generator, and each is read under a lock.
 */
using LANDETRO.SEP.UI.Gateway;
using LANDETRO.SEP.UI.Helpers.Exceptions;
using LANDETRO.SEP.UI.Localization;
using System;
using System.Diagnostics;
using System.Text;

namespace LANDETRO.SEP.UI.Helpers
{
    public class HelperBase
    {
        public const string REGKEY_CODE = "ALRADEX";
        public const string DEFAULT_LANG = "en";
        public const string DEFAULT_THEME = "mirage";
        public const bool DEFAULT_MDViewServices = true;
        public const bool DEFAULT_MDSortAscending = true;
        public const bool DEFAULT_MDTileView = true;

        //Reports
        public const bool DEFAULT_ReportsSortAscending = true;
        public const bool DEFAULT_ReportsTileView = true;

        public const bool DEFAULT_WatchedVideo = false;
        public const bool DEFAULT_ViewedManagedDevices = false;
        public const bool DEFAULT_ConfiguredHomePage = false;

        //show on startup
        public const bool DEFAULT_ShowOnStartup = true;


        //notifications
        public const string DEFAULT_NotifPredicate = "Date_Ticks";
        public const bool DEFAULT_NotifSortAsc = true;

        //activities
        public const string DEFAULT_ActivityPredicate = "StartTime_Ticks";
        public const bool DEFAULT_ActivitySortAsc = true;

        //patchdetails
        public const string DEFAULT_PatchDPredicate = "Date_Ticks";
        public const bool DEFAULT_PatchDSortAsc = true;
        /// <summary>
        /// A comma-separated list of column keys with no spaces.
        /// </summary>
        public const string DEFAULT_PatchDVisCol = "vimpact,date,type,vendor,as,ad";

        /// <summary>
        /// Any SEPGWException thrown by the action becomes a UIInternalException carrying the
        /// gateway's error code and BackendErrorMsg.
        /// </summary>
        public static void GlobalTryCatch(Action action)
        {
            try
            {
                action.Invoke();
            }
            catch (SEPGWException sepGWEx)
            {
                // For Unknown, the first argument is the fixed text "UNKNOWN". For any other code,
                // both leading arguments are the enum name, so Unauthorized yields
                // ("Unauthorized", "Unauthorized", message).
                if (sepGWEx.ErrorCode == SEPUIError.Unknown)
                {
                    throw new UIInternalException("UNKNOWN", sepGWEx.ErrorCode.ToString(), sepGWEx.BackendErrorMsg);
                }
                else
                {
                    throw new UIInternalException(sepGWEx.ErrorCode.ToString(), sepGWEx.ErrorCode.ToString(), sepGWEx.BackendErrorMsg);
                }
            }
            catch
            {
                // A bare throw rethrows with the original stack intact, so every non-gateway
                // exception reaches the caller unchanged.
                throw;
            }
        }

        public static void LogInfo(string infoMsg, string DiagnosticsCategory)
        {
            // Trace.WriteLine prefixes the message with the category and sends the result to every
            // configured Trace listener.
            Trace.WriteLine("INFO: " + infoMsg, DiagnosticsCategory);
        }

        public static void LogInfo(string format, string DiagnosticCategory, params object[] args)
        {
            // String.Format throws FormatException when the format refers to more arguments than
            // args supplies.
            var infoMsg = String.Format(format, args);
            Trace.WriteLine("INFO: " + infoMsg, DiagnosticCategory);
        }

        /// <summary>
        /// Splits a string in exactly two parts using the LAST occurence of the split character.
        /// </summary>
        /// <param name="strToSplit"></param>
        /// <param name="splitChar"></param>
        /// <returns></returns>
        public static Tuple<string,string> SplitInTwoWithLastChartacter(string strToSplit, string splitChar)
        {
            // Ordinal search finds the last match, so "a.b.c" split on "." gives ("a.b", "c"). The
            // separator must be present: otherwise LastIndexOf returns -1 and Remove throws
            // ArgumentOutOfRangeException.
            var splitPosition = strToSplit.LastIndexOf(splitChar, StringComparison.Ordinal);
            var firstResult = strToSplit.Remove(splitPosition);
            // The +1 skips exactly one character, so the separator is treated as a single
            // character.
            var secondResult = strToSplit.Substring(splitPosition+1);
            return new Tuple<string, string>(firstResult, secondResult);
        }

        public static void LogError(Exception ex, string DiagnosticsCategory, string extraInfo = "")
        {
            if (String.IsNullOrWhiteSpace(extraInfo))
            {
                // Concatenating the exception uses Exception.ToString, which includes its type,
                // message and stack trace.
                Trace.WriteLine("ERROR: Exception during backend communication, Exception: " + ex, DiagnosticsCategory);
            }
            else
            {
                Trace.WriteLine(String.Format("ERROR: Exception during backend communication, Exception: {0}, Details: {1}", ex, extraInfo), DiagnosticsCategory);
            }
        }

        public static void LogError(string extraInfo, string DiagnosticsCategory)
        {
            Trace.WriteLine("ERROR: During backend communication, Details: " + extraInfo, DiagnosticsCategory);
        }

        /// <summary>
        /// Lazily created on first use; the check is locked, so only one provider is built and
        /// initialised.
        /// </summary>
        static StringsProvider _strProvider = null;
        static readonly object _strProviderLock = new object();
        public static StringsProvider StringProvider
        {
            get
            {
                // The lock is taken on every read, not only the first, so a caller never sees the
                // instance before BeginInit has been called on it.
                lock (_strProviderLock)
                {
                    if (_strProvider == null)
                    {
                        _strProvider = new StringsProvider();
                        _strProvider.BeginInit();
                    }
                    return _strProvider;
                }
            }
        }

        public static string GetString(string key)
        {
            // The first call to GetString triggers creation of the shared provider.
            return StringProvider.GetString(key);
        }

        #region Base64
        public static string Base64Decode(string base64EncodedData)
        {
            // Invalid Base64 throws FormatException, and the decoded bytes are read as UTF-8 text.
            var base64EncodedBytes = Convert.FromBase64String(base64EncodedData);
            return Encoding.UTF8.GetString(base64EncodedBytes);
        }
        #endregion

        /// <summary>
        /// Random is not thread-safe, so any other use of this public field must also lock on it to
        /// keep the ordering that RandomEnum relies on.
        /// </summary>
        public static Random RNG = new Random();

        /// <summary>
        /// T must be an enum, or Enum.GetValues throws ArgumentException. An enum with no members
        /// makes GetValue(0) throw IndexOutOfRangeException. Otherwise Next(Length) picks an index
        /// from 0 to Length - 1, giving each listed value the same chance.
        /// </summary>
        public static T RandomEnum<T>()
        {
            Type t = typeof(T);
            Array A = Enum.GetValues(t);

            //it is important that each thread that needs a RandomEnum gets it deterministically
            //that is, the order that the RandomEnum() calls are made is preserved.
            //this is achieved with the use of the lock(RNG).
            lock (RNG)
            {
                return (T)Convert.ChangeType(A.GetValue(RNG.Next(A.Length)), t);
            }
        }
    }
}
