namespace AgentFramework
{
    #region HResult type-safe enumeration
    /// <summary>
    /// The unchecked casts are needed because failure codes have the high bit set and are negative
    /// as int, for example E_FAIL is -2147467259.
    /// </summary>
    public enum HResult : int
    {
        S_OK = 0x00000000,                                  // The call succeeded.
        E_ABORT = unchecked((int)0x80004004),               // The call was aborted.
        E_FAIL = unchecked((int)0x80004005),                // There was an unspecified failure.
        E_INVALIDARG = unchecked((int)0x80070057)           // An invalid parameter was passed to the returning function
    }
    #endregion
}
