namespace LANDETRO.SEP.UI.Models.Misc
{
    /// <summary>
    /// The About page: the product version and the third-party components.
    /// </summary>
    public class MiscModel
    {
        public string Version { get; set; }
        public ThirdPartyComponents ThirdPartyComponents { get; set; }
    }
}
