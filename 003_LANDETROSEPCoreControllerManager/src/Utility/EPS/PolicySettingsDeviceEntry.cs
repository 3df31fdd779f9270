namespace LANDETRO.SEP.Core.ControllerManager.Utility.EPS
{
    /// <summary>
    /// Represents a device entry in the policy settings
    /// </summary>
    public class PolicySettingsDeviceEntry
    {
        /// <summary>
        /// Gets or sets the device id.
        /// </summary>
        /// <value>The device id.</value>
        public string DeviceId { get { return m_deviceId; } set { m_deviceId = value;} }
        /// <summary>
        /// No property validates its value, so every string starts as null and stays null until
        /// assigned, and any value is stored as given.
        /// </summary>
        private string m_deviceId;

        /// <summary>
        /// Gets or sets the device descr.
        /// </summary>
        /// <value>The device descr.</value>
        public string DeviceDescr { get { return m_deviceDescr; } set { m_deviceDescr = value; } }
        private string m_deviceDescr;

        /// <summary>
        /// Gets or sets the vendor id.
        /// </summary>
        /// <value>The vendor id.</value>
        public string VendorId { get { return m_vendorId; } set { m_vendorId = value; } }
        private string m_vendorId;

        /// <summary>
        /// Gets or sets the original device id.
        /// </summary>
        /// <value>The original device id.</value>
        public string OriginalDeviceId { get { return m_originalDeviceId; } set { m_originalDeviceId = value; } }
        /// <summary>
        /// Kept separate from DeviceId, so DeviceId can change while this still holds an earlier
        /// identifier.
        /// </summary>
        private string m_originalDeviceId;


        /// <summary>
        /// Gets or sets the serial.
        /// </summary>
        /// <value>The serial.</value>
        public string Serial { get { return m_serial; } set { m_serial = value; } }
        private string m_serial;

        /// <summary>
        /// Gets or sets the hardware id.
        /// </summary>
        /// <value>The hardware id.</value>
        public string HardwareId 
        { 
            get { return m_hardwareId; } 
            // The setter only stores the value: no normalization or check happens here, unlike
            // what the block body might suggest.
            set 
            {
                m_hardwareId = value;
            } 
        }
        private string m_hardwareId;


        /// <summary>
        /// Gets or sets the device category.
        /// </summary>
        /// <value>The device category.</value>
        public int DeviceCategory { get { return m_deviceCategory; } set { m_deviceCategory = value; } }
        /// <summary>
        /// Integer members default to 0 when never assigned, so a new entry has category 0 and the
        /// same zero in the fields below.
        /// </summary>
        private int m_deviceCategory;

        /// <summary>
        /// Gets or sets the device ports.
        /// </summary>
        /// <value>The device ports.</value>
        public string DevicePorts { get { return m_devicePorts; } set { m_devicePorts = value; } }
        private string m_devicePorts;


        /// <summary>
        /// Gets or sets the priority.
        /// </summary>
        /// <value>The priority.</value>
        public int Priority { get { return m_devicePriority; } set { m_devicePriority = value; } }
        /// <summary>
        /// Stored as a plain int with no range check; negative and zero values are accepted as
        /// given.
        /// </summary>
        private int m_devicePriority;


        /// <summary>
        /// Gets or sets the read access.
        /// </summary>
        /// <value>The read access.</value>
        public int ReadAccess { get { return m_readAccess; } set { m_readAccess = value; } }
        /// <summary>
        /// Read and write access are independent ints, and nothing here keeps them consistent with
        /// each other.
        /// </summary>
        private int m_readAccess;

        /// <summary>
        /// Gets or sets the write access.
        /// </summary>
        /// <value>The write access.</value>
        public int WriteAccess { get { return m_writeAccess; } set { m_writeAccess = value; } }
        private int m_writeAccess;
    }
}
