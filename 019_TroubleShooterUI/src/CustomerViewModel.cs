/*
 * Backs the customer page: the details it edits go into a new CustomerData that becomes
 * WizardStatics.CUSTOMER, which the progress page writes to info.xml. Email and last name are
 * required, the case number for an existing case and the problem description for a new one.
 * IsErrorLogged keeps the wizard on the page while one of them is missing or the e-mail address is
 * malformed.
 */
using System.ComponentModel;
using System.Net.Mail;
using LANDETRO.Common.WPF.MVVM;
using TroubleShooter.UI.Properties;

namespace TroubleShooter.UI
{
    public class CustomerViewModel : SimpleViewModelBase, IDataErrorInfo
    {
        private readonly CustomerData customer = new CustomerData();

        public CustomerViewModel()
        {
            WizardStatics.CUSTOMER = customer;
        }

        public string Email
        {
            get { return customer.Email; }
            set { customer.Email = value; OnPropertyChanged("Email"); }
        }

        public string FirstName
        {
            get { return customer.FirstName; }
            set { customer.FirstName = value; OnPropertyChanged("FirstName"); }
        }

        public string LastName
        {
            get { return customer.LastName; }
            set { customer.LastName = value; OnPropertyChanged("LastName"); }
        }

        public string Phone
        {
            get { return customer.Phone; }
            set { customer.Phone = value; OnPropertyChanged("Phone"); }
        }

        public string Company
        {
            get { return customer.Company; }
            set { customer.Company = value; OnPropertyChanged("Company"); }
        }

        public bool IsExistingCase
        {
            get { return customer.IsExistingCase; }
            set { customer.IsExistingCase = value; OnPropertyChanged("IsExistingCase"); OnPropertyChanged("CaseNumber"); OnPropertyChanged("Problem"); }
        }

        public string CaseNumber
        {
            get { return customer.CaseNumber; }
            set { customer.CaseNumber = value; OnPropertyChanged("CaseNumber"); }
        }

        public string Problem
        {
            get { return customer.Problem; }
            set { customer.Problem = value; OnPropertyChanged("Problem"); }
        }

        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// The validation message of a bound property, empty when it is valid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "Email":
                        return string.IsNullOrEmpty(Email) ? Resources.Required_Email : (IsEmail(Email) ? string.Empty : Resources.EmailInvalidToolTip);
                    case "LastName":
                        return string.IsNullOrEmpty(LastName) ? Resources.Required_LastName : string.Empty;
                    case "CaseNumber":
                        return IsExistingCase && string.IsNullOrEmpty(CaseNumber) ? Resources.Required_CaseNumber : string.Empty;
                    case "Problem":
                        return !IsExistingCase && string.IsNullOrEmpty(Problem) ? Resources.Required_Problem : string.Empty;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// True while a required detail is missing or the e-mail address is malformed.
        /// </summary>
        public bool IsErrorLogged
        {
            get
            {
                return string.IsNullOrEmpty(Email) || !IsEmail(Email) || string.IsNullOrEmpty(LastName)
                    || (IsExistingCase ? string.IsNullOrEmpty(CaseNumber) : string.IsNullOrEmpty(Problem));
            }
        }

        private static bool IsEmail(string value)
        {
            try
            {
                return new MailAddress(value).Address == value;
            }
            catch (System.FormatException)
            {
                return false;
            }
        }
    }
}
