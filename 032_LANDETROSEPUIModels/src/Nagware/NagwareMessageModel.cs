namespace LANDETRO.SEP.UI.Models.Nagware
{
    /// <summary>
    /// One nag bar message: its title, text and the button (link markup) that acts on it.
    /// </summary>
    public class NagwareMessageModel
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string NagwareButton { get; set; }
        public bool HasHeader { get; set; }
    }
}
