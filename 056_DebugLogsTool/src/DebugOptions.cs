namespace DebugLogsTool
{
    public class DebugOptions
    {
        /// <summary>
        /// Set log state to Enable, Disable(log on/off) , None(back up only)
        /// </summary>
        public LogState SetLogState { get; set; }

        /// <summary>
        /// Backup current logs
        /// </summary>
        public bool Backup { get; set; }

        /// <summary>
        /// Backup current logs and delete current 
        /// </summary>
        public bool Delete { get; set; }

        /// <summary>
        /// Just delete current logs
        /// </summary>
        public bool Clean { get; set; }
    }
}
