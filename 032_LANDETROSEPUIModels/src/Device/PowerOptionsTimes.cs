namespace LANDETRO.SEP.UI.Models.Device
{
    /// <summary>
    /// Power option times (in minutes).
    /// </summary>
    public enum PowerOptionsTimes
    {
        /// <summary>
        /// Each value is the number of minutes, so FiveMinutes casts to 5.
        /// </summary>
        OneMinute = 1,
        TwoMinutes = 2,
        FiveMinutes = 5,
        TenMinutes = 10,
        FifteenMinutes = 15,
        ThirtyMinutes = 30
    }

}
