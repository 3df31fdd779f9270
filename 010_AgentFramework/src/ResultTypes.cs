namespace AgentFrameworkErrors
{
    /// <summary>
    /// Outcome codes that the server puts into an exception message's error code.
    /// </summary>
    public static class ResultTypes
    {
        /// <summary>
        /// The request was rejected: no handler of the server took it.
        /// </summary>
        public const int outcome_reject = 1;
    }
}
