/*
 * Shows the current page of an attached NavigationViewModel in a frame, with Back and Next buttons
 * that call the model. SetViewModel must come before any button click, because the click handlers
 * call the model directly. Model changes from any thread are queued to this control's dispatcher,
 * and each update re-reads all of the model's state.
 */
namespace LANDETRO.Common.WPF.Controls
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;
    using LANDETRO.Common.WPF.Navigation;

    /// <summary>
    /// Shows the current page of a navigation region with Back and Next buttons below it. The
    /// buttons follow the region's NextAllowed, BackAllowed and DisableNavigator.
    /// </summary>
    public class AppNavigator : UserControl
    {
        /// <summary>
        /// With the frame's own navigation bar hidden, the page changes only through the model's
        /// buttons.
        /// </summary>
        private readonly Frame frame = new Frame { NavigationUIVisibility = NavigationUIVisibility.Hidden };
        private readonly Button back = new Button { Content = "< Back", MinWidth = 75, Margin = new Thickness(4) };
        private readonly Button next = new Button { Content = "Next >", MinWidth = 75, Margin = new Thickness(4) };
        private readonly StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
        private NavigationViewModel viewModel;

        public AppNavigator()
        {
            buttons.Children.Add(back);
            buttons.Children.Add(next);
            var panel = new DockPanel();
            // The buttons are docked to the bottom and added first, so the frame, added last,
            // fills the remaining space.
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(frame);
            Content = panel;
            back.Click += (sender, e) => viewModel.Back();
            next.Click += (sender, e) => viewModel.Next();
        }

        /// <summary>
        /// Attaches the region whose pages this navigator shows.
        /// </summary>
        public void SetViewModel(NavigationViewModel vm)
        {
            viewModel = vm;
            vm.PropertyChanged += Changed;
            Update();
        }

        /// <summary>
        /// BeginInvoke moves the update onto this control's thread even when the model raises the
        /// event elsewhere; Update re-reads every property, so the changed name is not used.
        /// </summary>
        private void Changed(object sender, PropertyChangedEventArgs e)
        {
            Dispatcher.BeginInvoke(new System.Action(Update));
        }

        private void Update()
        {
            // The frame already holding this page's element is not navigated again.
            if (viewModel.CurrentPage != null && !ReferenceEquals(frame.Content, viewModel.CurrentPage.GetUIElement()))
            {
                frame.Navigate(viewModel.CurrentPage.GetUIElement());
            }
            // Hidden, unlike Collapsed, keeps the row's space, so the page does not resize when
            // the buttons hide.
            buttons.Visibility = viewModel.DisableNavigator ? Visibility.Hidden : Visibility.Visible;
            back.IsEnabled = viewModel.BackAllowed;
            next.IsEnabled = viewModel.NextAllowed;
        }
    }
}
