/*
 * Reads the command-line switches -s, -e, -d, -c and /lang, sets the UI culture through
 * DebugLogHelper, and stores the parsed flags in Application.Properties under Silent,
 * EnableDebugLogs, DisableDebugLogs and Clean. Then it either shows the AlraDexDebugLogs window as
 * a modal dialog or only constructs it, and shuts the application down afterwards.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;

namespace DebugLogsTool
{
    public class App : System.Windows.Application
    {
        [DllImport("kernel32.dll")]
        private static extern bool AllocConsole();

        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {
            bool silent = false;
            bool enable = false;
            bool disable = false;
            bool clean = false;
            string language = string.Empty;

            // The defaults are written to Properties before parsing, so the four keys exist even
            // when no arguments are given.
            base.OnStartup(e);

            Properties["Silent"] = silent;
            Properties["EnableDebugLogs"] = enable;
            Properties["DisableDebugLogs"] = disable;
            Properties["Clean"] = clean;

            if (e.Args != null && e.Args.Count() > 0)
            {
                for (int i = 0; i < e.Args.Length; i++)
                {
                    if (e.Args[i].Equals("-s", StringComparison.InvariantCultureIgnoreCase))
                        silent = true;
                    else if (e.Args[i].Equals("-e", StringComparison.InvariantCultureIgnoreCase))
                        enable = true;
                    else if (e.Args[i].Equals("-d", StringComparison.InvariantCultureIgnoreCase))
                        disable = true;
                    else if (e.Args[i].Equals("-c", StringComparison.InvariantCultureIgnoreCase))
                        clean = true;
                    else if (e.Args[i].Equals("/lang", StringComparison.InvariantCultureIgnoreCase) && ++i < e.Args.Length)
                    {
                        language = e.Args[i];
                        // After /lang, the value is stored and i is stepped back, so the loop's
                        // increment lands on the value and tests it against the switches in the
                        // next pass.
                        --i;
                    }
                }

                // Silent with no action, as in "-s" alone, is cleared, so the window is shown as a
                // dialog.
                if (silent && !enable && !disable && !clean)
                    silent = false;
                if (enable && disable)
                    silent = false;

                if (! string.IsNullOrWhiteSpace(language))
                {
                    DebugLogHelper.Culture = language;
                    DebugLogHelper.SetCulture();
                }
                else
                {
                    DebugLogHelper.Culture = DebugLogHelper.GetSetLanguage();
                    DebugLogHelper.SetCulture();
                }

                Properties["Silent"] = silent;
                Properties["EnableDebugLogs"] = enable;
                Properties["DisableDebugLogs"] = disable;
                Properties["Clean"] = clean;

                // With both -e and -d, for example "-e -d", both flags are stored as false and the
                // dialog is shown.
                if (enable && disable)
                {
                    Properties["EnableDebugLogs"] = false;
                    Properties["DisableDebugLogs"] = false;
                    AlraDexDebugLogs mw = new AlraDexDebugLogs();
                    mw.ShowDialog();
                }
                else
                {
                    if (! silent)
                    {
                        // For "-e", "-d" or "-c" without -s, a console is allocated for the
                        // process and the window is constructed but never shown as a dialog.
                        if (enable || disable || clean)
                        {
                            AllocConsole();
                            AlraDexDebugLogs mw = new AlraDexDebugLogs();
                        }
                        else
                        {
                            AlraDexDebugLogs mw = new AlraDexDebugLogs();
                            mw.ShowDialog();
                        }
                    }
                    else
                    {
                        // Silent with an action, for example "-s -c", constructs the window
                        // without a console or dialog.
                        AlraDexDebugLogs mw = new AlraDexDebugLogs();
                    }
                }
            }
            else
            {
                DebugLogHelper.Culture = DebugLogHelper.GetSetLanguage();
                DebugLogHelper.SetCulture();
                AlraDexDebugLogs mw = new AlraDexDebugLogs();
                mw.ShowDialog();
            }

            // Runs after ShowDialog returns or right after construction, ending the application in
            // every branch.
            Shutdown();
        }
    }
}
