// ReSharper disable InconsistentNaming

using System.Diagnostics.CodeAnalysis;

using LANDETRO.SEP.Installation.UI.Helpers;
using LANDETRO.SEP.Installation.UI.ViewModels;
using LANDETRO.SEP.Installation.UI.Wizard;

using System;
using System.DirectoryServices;
using System.Windows;
using System.Windows.Data;

namespace LANDETRO.SEP.Installation.UI.Views.Panes
{
    /// <summary>
    ///   Interaction logic for WebServerSetupPane.xaml
    /// </summary>
    public partial class WebServerSetupPane : WizardPane, IWizardPane
    {
        /// <summary>
        /// defaultVirDir becomes the starting text of the configuration path box; the handlers
        /// object is passed straight to the base constructor.
        /// </summary>
        public WebServerSetupPane(
            [NotNull] string defaultVirDir,
            [NotNull] MainUIHandlers mainUIHanlders)
            : base(mainUIHanlders)
        {
            // ConfigurationVirtualDirectory raises no change notification, so its value is set
            // here at construction rather than afterwards.
            Model = new WebServerSetupViewModel {ConfigurationVirtualDirectory = defaultVirDir};
            InitializeComponent();
        }

        #region IWizardPane Members

        public bool Locked { get; set; }

        /// <summary>
        /// Fills WebSites from the local IIS metabase through ADSI, with Back and Next disabled
        /// while the sites are read. The list is cleared first, so each call lists every site
        /// once.
        /// </summary>
        public void InitialiseWizardPane()
        {
            var webServerSetupViewModel = Model as WebServerSetupViewModel;
            if (webServerSetupViewModel != null)
            {
                FireDisableBack();
                FireDisableNext();

                webServerSetupViewModel.WebSites.Clear();
                using (var siteRoot = new DirectoryEntry("IIS://localhost/W3SVC"))
                {
                    foreach (DirectoryEntry child in siteRoot.Children)
                    using (child)
                    {
                        if (child.SchemaClassName == "IIsWebServer")
                        {
                            // The site's ServerComment becomes its display name and the extracted
                            // port becomes its ID. ASP.NET is always marked installed, so
                            // ShowAspNetWarning is false for listed sites.
                            webServerSetupViewModel.WebSites.Add(new InstallerWebsite((string)child.Properties["ServerComment"].Value,
                                                                                      ExtractPortNo(child.Properties["ServerBindings"].Value),
                                                                                      true));
                        }
                    }
                }
                FireEnableBack();
                FireEnableNext();
            }
        }

        private string GetPort(string portInfo)
        {
            if (!string.IsNullOrEmpty(portInfo))
            {
                var split = portInfo.Split(':');
                var outPort = 0;
                for (int i = 0; i < split.Length; i++)
                {
                    if (!string.IsNullOrEmpty(split[i]) &&
                        int.TryParse(split[i], out outPort))
                    {
                        return split[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// ServerBindings is either a single string or, for a site with several bindings, an array.
        /// The first binding that yields a port wins, non-string elements count as having none, and
        /// "80" is the fallback.
        /// </summary>
        private string ExtractPortNo(object bindings)
        {
            string port = "";
            if (bindings is Array)
            {
                var bindingMulti = (object[]) bindings;
                for (int i = 0; i < bindingMulti.Length; i++)
                {
                    port = GetPort(bindingMulti[i] as string);
                    if (port != null)
                    {
                        return port;
                    }
                }
            }
            else
            {
                port = GetPort(bindings as string);
                if (port != null)
                {
                    return port;
                }
            }
            return "80";
        }
        /// <summary>
        /// Always lets the wizard move on; this page checks nothing.
        /// </summary>
        public bool NextAction()
        {
            return true;
        }

        #endregion

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.SonarQube", "S3168", Justification = "Required for wpf")]
        private void Binding_TargetUpdated(object sender, DataTransferEventArgs e)
        {
        }
    }
}
// ReSharper restore InconsistentNaming
