using System.Globalization;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.Licensing.Base
{
    /// <summary>
    /// Base result type for contract calls. Derived data contracts add their own members on top of
    /// Code and ErrorMessage.
    /// </summary>
    [DataContract]
    [KnownType(typeof(ShoppingCart))]
    public class ReturnResult
    {
        /// <summary>
        /// Return code
        /// </summary>
        [DataMember]
        public ReturnCode Code
        {
            get;
            set;
        }

        /// <summary>
        /// If return code is not success, then this will be filled out with an appropriate
        /// error message.
        /// </summary>
        [DataMember]
        public string ErrorMessage
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to Success with an empty message, not null. Derived types such as AccountInfo
        /// override this after the base constructor runs.
        /// </summary>
        public ReturnResult()
        {
            this.Code = ReturnCode.Success;
            this.ErrorMessage = string.Empty;
        }

        public override string ToString()
        {
            // Blank or whitespace messages are left out of the text, which keeps success results
            // short.
            if (string.IsNullOrWhiteSpace(this.ErrorMessage))
            {
                return string.Format(CultureInfo.InvariantCulture, "Code: {0}", this.Code);
            }
            return string.Format(CultureInfo.InvariantCulture, "Code: {0}, Message: '{1}'", this.Code, this.ErrorMessage);
        }
    }
}
