namespace TroubleShooter.Core
{
    /// <summary>
    /// State shared by the engine and the wizard pages.
    /// </summary>
    public static class Statics
    {
        /// <summary>
        /// Stage of the current collection; the wizard starts the generator only while it is INITIALISING.
        /// </summary>
        public static volatile STATUS GLOBAL_STATUS = STATUS.INITIALISING;
    }
}
