namespace LANDETRO.SEP.UI.Models.Device
{
    /// <summary>
    /// Device type.
    /// </summary>
    public enum DeviceTypeModel
    {
        /// <summary>
        /// Implicit values: DC is 0 and Workstation is 2.
        /// </summary>
        DC,
        Server,
        Workstation,
        NotServerOS
    }
}
