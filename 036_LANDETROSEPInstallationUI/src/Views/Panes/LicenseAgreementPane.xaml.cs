using LANDETRO.SEP.Installation.UI.ViewModels;
using LANDETRO.SEP.Installation.UI.Wizard;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Resources;

namespace LANDETRO.SEP.Installation.UI.Views.Panes
{
    /// <summary>
    /// Interaction logic for LicenseAgreementPane.xaml
    /// </summary>
    public partial class LicenseAgreementPane : WizardPane, IWizardPane
    {
        /// <summary>
        /// "en" selects the base EULA.rtf. Any other code selects EULA_&lt;code&gt;.rtf, so "de"
        /// loads EULA_de.rtf.
        /// </summary>
        private string _installerLanguage = "en";
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="mainUIHanlders">A reference to the main UI handlers.</param>
        public LicenseAgreementPane(MainUIHandlers mainUIHanlders)
            : base(mainUIHanlders)
        {
            InitializeComponent();
        }
        
        #region WizardPane<LicenseAgreementViewModel>


        /// <summary>
        /// Set installer language
        /// </summary>
        /// <param name="installerLanguage">The language code selected for the installer.</param>
        public void SetInstallerSelectedLanguage(string installerLanguage)
        {
            // Must be called before InitialiseWizardPane, because the language is only read when
            // the text is loaded.
            _installerLanguage = installerLanguage;
        }

        /// <summary>
        /// Gets the flag that determines how the changing of pages is locked. A true value will disable back,cancel and finish.
        /// </summary>
        public bool Locked { get; set; }

        /// <summary>
        /// Called just before the pane is visibly initialsied.
        /// </summary>
        public void InitialiseWizardPane()
        {
            // Next stays disabled while this pane is shown, so the user can only go Back to the
            // page where the licence is accepted.
            FireEnableBack();
            FireDisableNext();

            try
            {
                string additionalContent = String.Empty;

                // The suffix is only added for languages other than English, which keeps the
                // English file name without a suffix.
                if(_installerLanguage!="en") additionalContent += "_" + _installerLanguage;
                
                //Get the EULA from the assembly resources.
                string resource = string.Format("/{0};component/Data/EULA{1}.rtf",
                    System.Reflection.Assembly.GetExecutingAssembly().FullName,
                    additionalContent);

                Stream eulaStream;
                // If no translated file exists, the plain English EULA is used instead.
                if (!TryGetResourceStream(resource, out eulaStream))
                {
                    resource = string.Format("/{0};component/Data/EULA.rtf",
                        System.Reflection.Assembly.GetExecutingAssembly().FullName);

                    // With neither resource present, the text box is left empty and no error is
                    // shown.
                    if (!TryGetResourceStream(resource, out eulaStream))
                    {
                        //We couldn't find any EULA files.
                        return;
                    }                
                }

                // Disposes the resource stream once the RTF has been read into the document.
                using (eulaStream)
                {
                    TextRange textRange = new TextRange(rtf.Document.ContentStart, rtf.Document.ContentEnd);
                    // Load replaces the whole range, so text from an earlier load is not
                    // duplicated when the pane is shown again.
                    textRange.Load(eulaStream, DataFormats.Rtf);
                }
            }
            catch (Exception)
            {
                // Any failure while loading leaves the licence text blank instead of stopping the
                // wizard.
                return;
            }
        }

        /// <summary>
        /// Called when a wizard pane's Next button is clicked.
        /// </summary>
        /// <returns>
        /// If next action was successful this method returns true.
        /// If next action fails this method returns false and the install should stop.
        /// </returns>
        public bool NextAction()
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Attempts to get a resource as a <see cref="Stream"/>.
        /// </summary>
        /// <param name="url">The URL of the resource.</param>
        /// <param name="stream">Outputs the resource <see cref="Stream"/> if successful.</param>
        /// <returns>If successful, true. Otherwise, false.</returns>
        private bool TryGetResourceStream(string url, out Stream stream)
        {
            stream = null;

            try
            {
                // A pack URI in the form /<assembly full name>;component/<path>, resolved against
                // resources compiled into this assembly.
                StreamResourceInfo resourceInfo = Application.GetResourceStream(new Uri(url, UriKind.Relative));

                if (resourceInfo != null)
                {
                    stream = resourceInfo.Stream;

                    return true;
                }
            }
            catch
            {
                // We dont care if there were any exceptions.
            }

            // Returns false both when the resource is not found and when the lookup throws.
            return false;
        }

        private void Hyperlink_MouseLeftButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Opens the link's target with the shell's default handler. This throws if the
            // hyperlink has no NavigateUri.
            System.Diagnostics.Process.Start(((System.Windows.Documents.Hyperlink)sender).NavigateUri.ToString());
        }
    }
}
