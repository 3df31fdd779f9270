namespace LANDETRO.SEP.UI.Models.General
{
    /// <summary>
    /// One entry of an auto-complete list of device names; the lowercase names are what the
    /// auto-complete widget reads.
    /// </summary>
    public class DeviceNameModel
    {
        public string label { get; set; }
        public string value { get; set; }
    }
}
