/*
 * Runs the application as a single instance and prepares the localized string dictionaries before
 * the main window loads. OnStartup sets up localization and then asks for ownership of a named
 * system mutex. A second copy that finds the mutex already owned shuts itself down. The first copy
 * keeps the mutex until OnExit releases it. Localization setup registers en-US as the default,
 * adds every discovered satellite culture and selects en-US, so the main window's language
 * switches find their cultures already registered.
 */
using LANDETRO.Common.WPF.Localization;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;

namespace TroubleShooter.UI
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private static System.Threading.Mutex MUTEX = null;
        /// <summary>
        /// Every running instance uses this same name, which is what lets the mutex detect a copy
        /// that is already running.
        /// </summary>
        private static string _mutexID = "F42C1A5D-36EF-4F7C-ACF7-99D8FE4E21LA";
        /// <summary>
        /// The Mutex constructor sets this to true only when this process created the mutex and was
        /// given ownership of it.
        /// </summary>
        private bool isAquired = false;

        /// <summary>
        /// Called on application exiting
        /// </summary>
        /// <param name="e">Exit event arguments</param>
        protected override void OnExit(ExitEventArgs e)
        {
            if (this.isAquired)
            {
                // Only the owner may release a mutex, so a duplicate instance skips this step.
                MUTEX.ReleaseMutex();
            }

            base.OnExit(e);
        }

        /// <summary>
        /// Called on application start
        /// </summary>
        /// <param name="e">Starup event arguments</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            this.InitLocalizationEngine();
            // Passing true requests initial ownership, and the out flag reports whether the mutex
            // was newly created, meaning no other instance holds it.
            MUTEX = new System.Threading.Mutex(true, _mutexID, out this.isAquired);
            if (this.isAquired)
            {
                this.InitLocalizationEngine();
            }
            else
            {
                Shutdown();
            }
        }

        /// <summary>
        /// This method will loaded the required resource dictionaries for the localization engine.
        /// </summary>
        private void InitLocalizationEngine()
        {
            LocalizationCore.RegisterDictionary(
                language: new CultureInfo("en-US"),
                resources: ResourcesSatelliteLocalizationDictionary.Create(
                    assembly: Assembly.GetExecutingAssembly(),
                    culture: new CultureInfo("en-US")));

            // Adding satellite dictionaries associated with the Default dictionary.
            foreach (var dict in ResourcesSatelliteLocalizationDictionary.DiscoverSatellites())
            {
                LocalizationCore.RegisterDictionary(dict.Culture, dict);
            }

            // Starts in English, which matches the header's initial EN selection in the main
            // window.
            LocalizationCore.SwitchDictionary(new CultureInfo("en-US"));
        }
    }
}
