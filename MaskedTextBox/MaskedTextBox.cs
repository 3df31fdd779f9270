namespace TroubleShooter.UI.Controls
{
    using System.ComponentModel;
    using System.Windows.Controls;

    /// <summary>
    /// A text box whose text must fill a mask (MaskedTextProvider syntax, e.g. "000000" for six
    /// digits); without a mask any non-empty text is complete.
    /// </summary>
    public class MaskedTextBox : TextBox
    {
        public string Mask { get; set; }

        /// <summary>
        /// True when the text fills the mask.
        /// </summary>
        public bool IsTextValid()
        {
            if (string.IsNullOrEmpty(Mask))
            {
                return !string.IsNullOrEmpty(Text);
            }
            var provider = new MaskedTextProvider(Mask);
            return provider.Set(Text ?? string.Empty) && provider.MaskCompleted;
        }
    }
}
