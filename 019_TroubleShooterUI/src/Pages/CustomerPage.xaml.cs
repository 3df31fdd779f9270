using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
using LANDETRO.Common.WPF.Navigation;
using LANDETRO.Common.WPF.Helpers;
using TroubleShooter.UI;
using TroubleShooter.UI.Properties;
using TroubleShooter.Core;
using System.Net.Mail;
using TroubleShooter.UI.Controls;

namespace TroubleShooter.UI.Pages
{
	/// <summary>
	/// Interaction logic for CustomerPage.xaml
	/// </summary>
    public partial class CustomerPage : Page, INavigateable, IDisposable
    {

        /// ViewModel instance
        CustomerViewModel vm;

        /// <summary>
        /// Constructor
        /// </summary>
        public CustomerPage()
        {
            InitializeComponent();
            DataContext = vm = new CustomerViewModel();           
        }

        /// <summary>
        /// Handler for INavigateable implementation from MainPage
        /// </summary>
        /// <param name="vmm">NavigationViewModel referennce</param>
        /// <returns>True if next button is enabled</returns>
        public bool CanNavigate(NavigationViewModel vmm)
        {
            // Next stays disabled while the view model reports a logged validation error, so the
            // wizard cannot leave this page with invalid customer details.
            return !this.vm.IsErrorLogged;
        }

        /// <summary>
        /// Handler for INavigateable implementation from MainPage
        /// </summary>
        /// <returns>Reference to this</returns>
        public FrameworkElement GetUIElement()
        {
            return this;
        }

        /// <summary>
        /// Handler for INavigateable implementation from MainPage
        /// Method called when page has navigated
        /// </summary>
        /// <param name="vmm">NavigationViewModel reference</param>
        public void Navigated(NavigationViewModel vmm)
        {
            // Queued on the dispatcher so the next page is chosen after navigation has finished;
            // the focus calls below run first, synchronously.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // The event is evaluated before GetNextPage, since the next entry is picked from
                // its result.
                WizardStatics.EvaluateEvent();
                WizardStatics.MAINREGION_VM.AddNextEntry(
                    WizardStatics.GetNextPage());

            }));

            // Focus() moves logical focus; Keyboard.Focus is also needed so typing goes straight
            // into the email box.
            this.TextBoxEmail.Focus();
            System.Windows.Input.Keyboard.Focus(this.TextBoxEmail);
        }
        
        /// <summary>
        /// Click on upload control handler
        /// </summary>
        /// <param name="sender">Object reference</param>
        /// <param name="e">Event argument</param>
        void Upload_UnChecked(object sender, RoutedEventArgs e)
        {
            // Archive.UPLOAD is a shared static, so this checkbox decides upload behaviour for
            // every later step that reads it.
            Core.Archive.UPLOAD = false;
        }
        /// <summary>
        /// Click on upload control handler
        /// </summary>
        /// <param name="sender">Object reference</param>
        /// <param name="e">Event argument</param>
        void Upload_Checked(object sender, RoutedEventArgs e)
        {
            Core.Archive.UPLOAD = true;
        }


        /// <summary>
        /// Dispose pattern
        /// </summary>
        public void Dispose()
        {
            
        }

        #region Tooltip Error Handling

        /// <summary>
        /// Set the tooltip enabled state
        /// </summary>
        /// <param name="obj">Object reference to tooltip owner container</param>
        /// <param name="enabled">True to enable. otherwise false</param>
        static void EnableToolTip(object obj, bool enabled)
        {
            // Only Control instances carry a ToolTipService setting here; any other sender is
            // ignored without error.
            FrameworkElement frameworkElement = obj as FrameworkElement;
            if (frameworkElement != null)
            {
                Control ctrl = obj as Control;
                if (ctrl != null)
                {
                    ToolTipService.SetIsEnabled(ctrl as DependencyObject, enabled);
                }
            }
        }
        /// <summary>
        /// Set the tooltip messages. Changes the look of the tooltip
        /// </summary>
        /// <param name="element">Reference to FrameworkElement</param>
        /// <param name="message">String message to be set</param>
        static void SetErrorToolTip(object element, string message)
        {
            // The tooltip is re-enabled first, because a field that passed validation earlier left
            // its tooltip disabled.
            EnableToolTip(element, true);
            // Assumes the element's tooltip is a ToolTip object, as declared in the XAML; a plain
            // string tooltip would make this null.
            var toolTip = ToolTipService.GetToolTip(element as DependencyObject) as ToolTip;
            toolTip.Content = message;
            toolTip.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
        }

        /// <summary>
        /// Set the tooltip messages back to default. Changes the look of the tooltip
        /// </summary>
        /// <param name="element">Reference to FrameworkElement</param>
        /// <param name="message">String message to be restore</param>
        static void RestoreToolTip(object element, string message)
        {
            // The grey colour and message undo the red error look from SetErrorToolTip when the
            // field gets focus again.
            var toolTip = ToolTipService.GetToolTip(element as FrameworkElement) as ToolTip;
            toolTip.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);
            toolTip.Content = message;
        }
        #endregion

        #region TextBox Validations
        /// <summary>
        /// Email Control, LostFocus Handler
        /// </summary>
        /// <param name="sender">Object reference</param>
        /// <param name="e">Event argument</param>
        private void TextBoxEmail_LostFocus(object sender, RoutedEventArgs e)
        {
            /// Validate for empty email first
            string email = this.TextBoxEmail.Text;
            // An empty address gets its own message; only non-empty text reaches the format check.
            if (string.IsNullOrEmpty(email))
            {
                SetErrorToolTip(this.TextBoxEmail, Properties.Resources.EmailEmptyToolTip);
            }
            else
            {
                /// Validate for invalid email format
                try
                {
                    // MailAddress throws on a badly formed address, and that exception is the
                    // format test; the instance is not used.
                    MailAddress mailAddress = new MailAddress(email);
                    // A valid address hides the tooltip altogether rather than restoring the grey
                    // hint.
                    EnableToolTip(this.TextBoxEmail, false);
                }
                catch
                {
                    SetErrorToolTip(this.TextBoxEmail, Properties.Resources.EmailInvalidToolTip);
                }
            }
        }
        /// <summary>
        /// LastName Control, LostFocus Handler
        /// </summary>
        /// <param name="sender">Object reference</param>
        /// <param name="e">Event argument</param>
        private void TextBoxLastName_LostFocus(object sender, RoutedEventArgs e)
        {
            /// Validate for empty last name first
            if (string.IsNullOrEmpty(this.TextBoxLastName.Text))
            {
                SetErrorToolTip(this.TextBoxLastName, Properties.Resources.LastNameEmtptyToolTip);
            }
            else
            {
                EnableToolTip(this.TextBoxLastName, false);
            }
        }
        /// <summary>
        /// Email Control, GotFocued Handler
        /// </summary>
        /// <param name="sender">Object reference</param>
        /// <param name="e">Event argument</param>
        void TextBoxEmail_GotFocus(object sender, RoutedEventArgs e)
        {
            RestoreToolTip(this.TextBoxEmail, Properties.Resources.EmailToolTip);
        }

        /// <summary>
        /// LastName Control, GotFocued Handler
        /// </summary>
        /// <param name="sender">Object reference</param>
        /// <param name="e">Event argument</param>
        void TextBoxLastName_GotFocus(object sender, RoutedEventArgs e)
        {
            RestoreToolTip(this.TextBoxLastName, Properties.Resources.LastNameToolTip);
        }

        /// <summary>
        /// Maskded Control, LostFocued Handler
        /// </summary>
        /// <param name="sender">Object reference</param>
        /// <param name="e">Event argument</param>
        private void MaskedTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            /// Only Validate if radio button is checked
            if (RadioExistingCase.IsChecked == true)
            {
                /// Validate for incomplete Case Number
                if (!MaskedTextBox.IsTextValid())
                {
                    // IsTextValid is false when the mask is not fully filled, so a partial case
                    // number is flagged.
                    SetErrorToolTip(this.MaskedTextBox, Properties.Resources.CaseNoInvalidToolTip);
                }
                else
                {
                    // The case number is checked only for an existing case; with a new case its
                    // tooltip is left as it was.
                    EnableToolTip(this.MaskedTextBox, false);
                }
            }
        }

        /// <summary>
        /// Masked Control, GotFocus Handler
        /// </summary>
        /// <param name="sender">Object reference</param>
        /// <param name="e">Event argument</param>
        void MaskedTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            RestoreToolTip(this.MaskedTextBox, Properties.Resources.CaseNoToolTip);
        }

        /// <summary>
        /// Case Description Control, GotFocued Handler
        /// </summary>
        /// <param name="sender">Object reference</param>
        /// <param name="e">Event argument</param>
        void CaseDescriptionTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            RestoreToolTip(this.CaseDescriptionTextBox, Properties.Resources.CaseDescToolTip);
        }

        /// <summary>
        /// Case Description Control, LostFocued Handler
        /// </summary>
        /// <param name="sender">Object reference</param>
        /// <param name="e">Event argument</param>
        private void CaseDescriptionTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            /// Only Validate if radio button is checked
            if (RadioNewCase.IsChecked == true)
            {
                /// Validate for Empty Problem Description
                if (string.IsNullOrEmpty(this.CaseDescriptionTextBox.Text))
                {
                    // A description is required only for a new case; for an existing case leaving
                    // it blank is not flagged.
                    SetErrorToolTip(this.CaseDescriptionTextBox, Properties.Resources.CaseDescEmptyToolTip);
                }
                else
                {
                    EnableToolTip(this.CaseDescriptionTextBox, false);
                }
            }
        }
        #endregion
    }
}
