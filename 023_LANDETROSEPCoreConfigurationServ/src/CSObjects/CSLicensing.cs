/*
 * Holds four per-service device counts on top of the tenant name and role checks inherited from
 * CSObject. Each count sits in a private int field behind a plain property, and
 * GetDeviceCountForService picks one of those fields from a Service value. Nothing validates the
 * counts, so zero and negative values are stored as given.
 */
namespace LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects
{
    /// <summary>
    /// DO NOT USE
    /// </summary>
    public class CSLicensing : CSObject
    {
        #region Fields

        /// <summary>
        /// Each field stays at 0 until its property setter is called.
        /// </summary>
        private int patchManagementDeviceCount;
        private int avDeviceCount;
        private int atDeviceCount;
        private int endPointControlDeviceCount;

        #endregion Fields

        #region Members

        /// <summary>
        /// Gets or sets the PatchManagmentDeviceCount.
        /// </summary>
        public int PatchManagementDeviceCount
        {
            get
            {
                return patchManagementDeviceCount;
            }
            set
            {
                patchManagementDeviceCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the AvDeviceCount.
        /// </summary>
        public int AvDeviceCount
        {
            get
            {
                return avDeviceCount;
            }
            set
            {
                avDeviceCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the AtDeviceCount.
        /// </summary>
        public int AtDeviceCount
        {
            get
            {
                return atDeviceCount;
            }
            set
            {
                atDeviceCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the EndPointControlDeviceCount.
        /// </summary>
        public int EndPointControlDeviceCount
        {
            get
            {
                return endPointControlDeviceCount;
            }
            set
            {
                endPointControlDeviceCount = value;
            }
        }

        #endregion Members

        #region Methods

        /// <summary>
        /// Reads the backing fields directly, so it returns the same values the properties expose;
        /// for example, Service.AntiVirus returns avDeviceCount.
        /// </summary>
        public int GetDeviceCountForService(Service service)
        {
            switch (service)
            {
                case Service.AntiVirus:
                    return avDeviceCount;
                case Service.PatchManagement:
                    return patchManagementDeviceCount;
                case Service.AssetTracking:
                    return atDeviceCount;
                case Service.EndPointControl:
                    return endPointControlDeviceCount;
                // Any Service value outside the four listed cases yields 0, so the caller cannot
                // tell it apart from a count of zero.
                default:
                    return 0;
            }
        }

        #endregion Methods
    }
}
