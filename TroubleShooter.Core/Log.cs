namespace TroubleShooter.Core
{
    using LANDETRO.Common.Utilities;

    /// <summary>
    /// The troubleshooter's log: one category for the engine, the wizard and the custom tasks.
    /// </summary>
    public static class Log
    {
        private const string CAT = "TroubleShooter";

        public static void Info(string message)
        {
            Logger.Info(message, CAT);
        }

        public static void Warn(string message)
        {
            Logger.Warn(message, CAT);
        }

        public static void Error(string message)
        {
            Logger.Error(message, CAT);
        }
    }
}
