/*
 * Holds one account linked to a mobile device as six string properties. XmlSerializer maps each
 * property to a child element of the Account element, named after that property. Nothing is
 * validated or normalised, and any element left out stays null.
 */
namespace LANDETRO.SEP.Core.PEU.Base.PatchManagement
{
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DataScanHostMobileDeviceAccount
    {

        private string accountNameField;

        private string displayNameField;

        private string domainField;

        private string emailAddressField;

        private string departmentField;

        private string jobTitleField;

        /// <summary>
        /// When the object is written, elements follow declaration order, starting with
        /// AccountName; reading matches them by exact, case-sensitive name.
        /// </summary>
        public string AccountName
        {
            get
            {
                return this.accountNameField;
            }
            set
            {
                this.accountNameField = value;
            }
        }

        public string DisplayName
        {
            get
            {
                return this.displayNameField;
            }
            set
            {
                this.displayNameField = value;
            }
        }

        public string Domain
        {
            get
            {
                return this.domainField;
            }
            set
            {
                this.domainField = value;
            }
        }

        /// <summary>
        /// EmailAddress is not checked for format, so whatever text the XML carries is stored.
        /// </summary>
        public string EmailAddress
        {
            get
            {
                return this.emailAddressField;
            }
            set
            {
                this.emailAddressField = value;
            }
        }

        public string Department
        {
            get
            {
                return this.departmentField;
            }
            set
            {
                this.departmentField = value;
            }
        }

        public string JobTitle
        {
            get
            {
                return this.jobTitleField;
            }
            set
            {
                this.jobTitleField = value;
            }
        }
    }
}
