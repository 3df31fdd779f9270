namespace LANDETRO.Common.AutoUpdate.Base
{
    /// <summary>
    /// Outcome of the update step, stored under the "UPDATEFINALSTATE" property.
    /// </summary>
    public enum UPDATEFINALSTATE
    {
        SUCCESS_UPDATED
    }
}
