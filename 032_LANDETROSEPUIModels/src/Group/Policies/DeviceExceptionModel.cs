using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// The model to represent an EC device exception
    /// </summary>
    public class DeviceExceptionModel
    {

        /// <summary>
        /// Identifier of this exception entry, kept apart from the hardware identifiers below.
        /// </summary>
        public string ExceptionID { get; set; }

        /// <summary>
        /// The HardwareId for the description
        /// </summary>
        public string HardwareID { get; set; }


        /// <summary>
        /// The Device VendorId
        /// </summary>
        public string VendorID { get; set; }

        /// <summary>
        /// The Device ProductID 
        /// </summary>
        public string ProductID { get; set; }

        /// <summary>
        /// The category in which the device belongs to
        /// </summary>
        public DeviceCategoryModel Category { get; set; }

        /// <summary>
        /// A user description for the HardwareID
        /// </summary>
        public string Description { get; set; }
    }
}
