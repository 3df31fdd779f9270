#region Using Directives

using System;

#endregion

namespace LANDETRO.SEP.Core.NotificationServices.Base
{
    /// <summary>
    /// The email submission result.
    /// </summary>
    [Serializable]
    public enum EmailSubmissionResult
    {
        /// <summary>
        /// Success is 0, so an unset result reads as Success.
        /// </summary>
        Success,
        Fail
    }
}
