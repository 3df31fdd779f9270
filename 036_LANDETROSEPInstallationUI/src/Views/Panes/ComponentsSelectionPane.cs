/*
 * Lets the user choose between the typical setup (platform and controller) and an advanced one
 * with each component chosen on its own. Components already installed start unchosen. Next is
 * allowed only while at least one component is chosen.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using LANDETRO.SEP.Installation.UI.Helpers;
using LANDETRO.SEP.Installation.UI.ViewModels;
using LANDETRO.SEP.Installation.UI.Wizard;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace LANDETRO.SEP.Installation.UI.Views.Panes
{
    /// <summary>
    /// Builds its controls in code rather than XAML and binds all of them two-way to a
    /// ComponentsSelectionViewModel.
    /// </summary>
    public class ComponentsSelectionPane : WizardPane, IWizardPane
    {
        private readonly InstallationHelper installationHelper;

        public ComponentsSelectionPane(MainUIHandlers mainUIHanlders, InstallationHelper installationHelper)
            : base(mainUIHanlders)
        {
            this.installationHelper = installationHelper;
            // The Model setter also makes this view model the data context, so every binding path
            // below ("Typical", "InstallPlatform" and the rest) resolves against it.
            Model = new ComponentsSelectionViewModel();

            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock { Text = "Select the components to install", FontSize = 14, FontWeight = FontWeights.Bold });
            // Both radio buttons share the GroupName "Setup", so checking one unchecks the other,
            // and each writes its state back to Typical or Advanced.
            panel.Children.Add(Bound(new RadioButton { Content = "Typical (platform and controller)", GroupName = "Setup", Margin = new Thickness(0, 10, 0, 0) }, ToggleButtonIsChecked, "Typical"));
            panel.Children.Add(Bound(new RadioButton { Content = "Advanced", GroupName = "Setup" }, ToggleButtonIsChecked, "Advanced"));
            var advanced = new StackPanel { Margin = new Thickness(20, 5, 0, 0) };
            // The checkbox panel's visibility follows the view model's AdvancedVisibility, not the
            // radio buttons directly.
            advanced.SetBinding(VisibilityProperty, "AdvancedVisibility");
            advanced.Children.Add(Bound(new CheckBox { Content = "Platform" }, ToggleButtonIsChecked, "InstallPlatform"));
            advanced.Children.Add(Bound(new CheckBox { Content = "Controller" }, ToggleButtonIsChecked, "InstallController"));
            panel.Children.Add(advanced);
            Content = panel;
        }

        /// <summary>
        /// One property serves both the radio buttons and the checkboxes, since both derive from
        /// ToggleButton and share its IsChecked property.
        /// </summary>
        private static DependencyProperty ToggleButtonIsChecked
        {
            get { return System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty; }
        }

        public bool Locked { get; set; }

        /// <summary>
        /// Typical when neither component is installed; otherwise only the missing ones are chosen.
        /// </summary>
        public void InitialiseWizardPane()
        {
            var model = (ComponentsSelectionViewModel)Model;
            // Any package state other than Present counts as missing. For example, with the
            // platform Present and the controller Absent, InstallPlatform is false,
            // InstallController is true, Typical is false and Advanced is true. With both Present,
            // both flags are false, so NextAction refuses until the user ticks one.
            model.InstallPlatform = installationHelper.PlatformPackageState != PackageState.Present;
            model.InstallController = installationHelper.ControllerPackageState != PackageState.Present;
            model.Typical = model.InstallPlatform && model.InstallController;
            model.Advanced = !model.Typical;
        }

        public bool NextAction()
        {
            var model = (ComponentsSelectionViewModel)Model;
            // Only the two component flags are consulted; which radio button is chosen does not
            // matter here.
            return model.InstallPlatform || model.InstallController;
        }

        /// <summary>
        /// The components chosen.
        /// </summary>
        public ComponentsSelectionViewModel GetWhichPackagesToInstall()
        {
            // Returns the same instance the controls are bound to, so it reflects the user's
            // latest edits.
            return (ComponentsSelectionViewModel)Model;
        }

        private static FrameworkElement Bound(FrameworkElement element, DependencyProperty property, string path)
        {
            // TwoWay mode makes every click write back to the view model, which is what NextAction
            // and GetWhichPackagesToInstall read.
            element.SetBinding(property, new Binding(path) { Mode = BindingMode.TwoWay });
            return element;
        }
    }
}
