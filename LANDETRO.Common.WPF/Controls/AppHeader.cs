namespace LANDETRO.Common.WPF.Controls
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// The header of an application window: one toggle per interface language. Clicking a toggle
    /// raises Notification with its code; LangChanged only marks a code as the selected one.
    /// </summary>
    public class AppHeader : UserControl
    {
        public delegate void LanguageChanged(string language);

        private readonly StackPanel languages = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
        private readonly Dictionary<string, ToggleButton> buttons = new Dictionary<string, ToggleButton>();

        public AppHeader()
        {
            Content = languages;
        }

        public event LanguageChanged Notification;

        /// <summary>
        /// Adds the toggle of a language code.
        /// </summary>
        /// <param name="language">The code shown, e.g. "EN".</param>
        /// <param name="selected">True when it is the selected language.</param>
        public void AddLocailizableStr(string language, bool selected)
        {
            var button = new ToggleButton { Content = language, IsChecked = selected, Margin = new Thickness(2) };
            button.Click += (sender, e) =>
            {
                LangChanged(language);
                LanguageChanged handler = Notification;
                if (handler != null)
                {
                    handler(language);
                }
            };
            buttons[language] = button;
            languages.Children.Add(button);
        }

        /// <summary>
        /// Marks a language code as the selected one.
        /// </summary>
        public void LangChanged(string language)
        {
            foreach (var pair in buttons)
            {
                pair.Value.IsChecked = pair.Key == language;
            }
        }
    }
}
