namespace LANDETRO.Common.AutoUpdate.Base
{
    /// <summary>
    /// Outcome of the licence step, stored under the "LICENSEFINALSTATE" property.
    /// </summary>
    public enum LICENSEFINALSTATE
    {
        LICENSE_VALID
    }
}
