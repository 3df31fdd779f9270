/*
 * Writes levelled, timestamped log lines through Trace. Info, Warn and Error only choose the level
 * word. Write then formats the message and hands it, with its category, to every configured
 * listener.
 */
namespace LANDETRO.Common.Utilities
{
    using System;
    using System.Diagnostics;
    using System.Globalization;

    /// <summary>
    /// The product's log: every line goes to System.Diagnostics.Trace, so the trace listeners that a
    /// program's configuration names receive it.
    /// </summary>
    public static class Logger
    {
        public static void Info(string message, string category, params object[] args)
        {
            Write("Info", message, category, args);
        }

        public static void Warn(string message, string category, params object[] args)
        {
            Write("Warning", message, category, args);
        }

        public static void Error(string message, string category, params object[] args)
        {
            Write("Error", message, category, args);
        }

        private static void Write(string level, string message, string category, object[] args)
        {
            string text = message;
            // Without arguments the message is used as written, so braces in it need no escaping.
            if (args != null && args.Length > 0)
            {
                try
                {
                    text = string.Format(CultureInfo.InvariantCulture, message, args);
                }
                catch (FormatException)
                {
                    // A message whose placeholders don't match the arguments is still logged, with
                    // the arguments appended and comma-separated: "Count {1}" with the argument 5
                    // gives "Count {1} 5".
                    text = message + " " + string.Join(", ", args);
                }
            }

            // Each line reads "<local time to milliseconds> [Warning] text". The category reaches
            // the listeners as Trace's category argument, not as part of the text.
            Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}", DateTime.Now, level, text), category);
        }
    }
}
