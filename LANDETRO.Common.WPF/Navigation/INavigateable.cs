namespace LANDETRO.Common.WPF.Navigation
{
    using System.Windows;

    /// <summary>
    /// A page of a navigation region.
    /// </summary>
    public interface INavigateable
    {
        /// <summary>
        /// False keeps the region on this page.
        /// </summary>
        bool CanNavigate(NavigationViewModel vmm);

        /// <summary>
        /// The element shown for the page.
        /// </summary>
        FrameworkElement GetUIElement();

        /// <summary>
        /// Called once the page is the current one.
        /// </summary>
        void Navigated(NavigationViewModel vmm);
    }
}
