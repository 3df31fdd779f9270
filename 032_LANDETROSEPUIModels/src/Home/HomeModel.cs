namespace LANDETRO.SEP.UI.Models.Home
{
    /// <summary>
    /// The overview of the home page. Its labels are the HomeModel_ keys of the strings, read
    /// through GetString; the figures load afterwards as a <see cref="HomeDataModel"/>.
    /// </summary>
    public class HomeModel : LocalizableModel
    {
    }
}
