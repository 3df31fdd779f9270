namespace TroubleShooter.Core
{
    /// <summary>
    /// Language codes written into the collected info.xml.
    /// </summary>
    public static class Languages
    {
        public const string EN = "EN";
    }
}
