/*
 * Hosts the wizard. It creates the shared navigation view model, loads the UI configuration and
 * queues the first page, then connects the header's language picker to the localization
 * dictionaries. Setup runs from the constructor right after InitializeComponent. The first
 * navigation is posted to the dispatcher, so it runs only after construction finishes. Closing the
 * window while a generator exists marks the global status cancelled and asks the generator to
 * stop.
 */
using LANDETRO.Common.WPF.Localization;
using LANDETRO.Common.WPF.Navigation;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;

namespace TroubleShooter.UI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region | Constructor |

        /// <summary>
        /// User Interface Constructor
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            // Needs InitializeComponent to have run first, because it uses the appHeader and
            // appNavigator controls.
            Loaded();
        }

        #endregion

        private void Loaded()
        {
            // Instantiating The Navigation Engine View Model
            WizardStatics.MAINREGION_VM = new NavigationViewModel("MainRegion", this.Dispatcher);
            // Parse Configurations
            WizardStatics.UI_MODEL = (WizardUIModel)TroubleShooter.Core.Utilities.Load(typeof(WizardUIModel), "uiConfig.xml", true);

            // Start Initialization (apply configurations, themes, colors, etc...)
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Enables forward navigation, pushes the page chosen by WizardStatics.GetNextPage
                // and moves to it.
                WizardStatics.MAINREGION_VM.NextAllowed = true;
                WizardStatics.MAINREGION_VM.AddNextEntry(WizardStatics.GetNextPage());
                WizardStatics.MAINREGION_VM.Next();
            }));

            // Attached synchronously, so the navigator already has its view model when the posted
            // first navigation runs.
            appNavigator.SetViewModel(WizardStatics.MAINREGION_VM);

            // Registers the header's language event and the six codes it offers; these are the
            // same codes that LangChanged handles.
            appHeader.Notification += new LANDETRO.Common.WPF.Controls.AppHeader.LanguageChanged(this.LangChanged);
            appHeader.AddLocailizableStr("EN", false);
            appHeader.AddLocailizableStr("ES", false);
            appHeader.AddLocailizableStr("DE", false);
            appHeader.AddLocailizableStr("IT", false);
            appHeader.AddLocailizableStr("PL", false);
            appHeader.AddLocailizableStr("RU", false);

            appHeader.LangChanged("EN");

            string language = TroubleShooter.Core.Utilities.GetLanguage();

            // A second switch is needed only for other languages. For example, if GetLanguage
            // returns DE, the app switches to de-DE and marks DE in the header.
            if (language != "EN")
            {
                // Change language if diferent than en.
                LangChanged(language);
            }
        }

        public void LangChanged(string language)
        {
            try
            {
                // Codes are compared in upper case, so "de" and "DE" both select de-DE. An unknown
                // code matches no case and leaves the current dictionary in place, but it is still
                // passed to the header.
                switch (language.ToUpper())
                {
                    case "EN":
                        LANDETRO.Common.WPF.Localization.LocalizationCore.SwitchDictionary(new CultureInfo("en-US"));
                        break;
                    case "ES":
                        LANDETRO.Common.WPF.Localization.LocalizationCore.SwitchDictionary(new CultureInfo("es-ES"));
                        break;
                    case "DE":
                        LANDETRO.Common.WPF.Localization.LocalizationCore.SwitchDictionary(new CultureInfo("de-DE"));
                        break;
                    case "IT":
                        LANDETRO.Common.WPF.Localization.LocalizationCore.SwitchDictionary(new CultureInfo("it-IT"));
                        break;
                    case "PL":
                        LANDETRO.Common.WPF.Localization.LocalizationCore.SwitchDictionary(new CultureInfo("pl-PL"));
                        break;
                    case "RU":
                        LANDETRO.Common.WPF.Localization.LocalizationCore.SwitchDictionary(new CultureInfo("ru-RU"));
                        break;
                }

                // Apply also to the header
                appHeader.LangChanged(language.ToUpper());
            }
            catch 
            {
                // Any failure here, such as a null language, shows a localized warning and the
                // application keeps running.
                MessageBox.Show(Properties.Resources.Msg_Localization, "LANDETRO LogCollector", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// The close itself is never cancelled, so the window still closes after the stop is
        /// requested.
        /// </summary>
        private void WindowClosing(object sender, CancelEventArgs e)
        {
            // If the user tries to close the application while it's collecting
            // the information, it will cancel the task.
            if (WizardStatics.GENERATOR != null)
            {
                // The check means a collection that is already cancelled, such as through the
                // progress page's Cancel, is not cancelled a second time.
                if (TroubleShooter.Core.Statics.GLOBAL_STATUS != TroubleShooter.Core.STATUS.Cancelled)
                {
                    TroubleShooter.Core.Statics.GLOBAL_STATUS = TroubleShooter.Core.STATUS.Cancelled;
                    WizardStatics.GENERATOR.Cancel();
                }
            }
        }
    }
}
