using System.Collections.Generic;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.Data;

namespace LANDETRO.SEP.Core.Reporting.Dal
{
    /// <summary>
    /// Email data object used by entity framework to map teh email entity to a db table
    /// </summary>
    public class Email : Entity
    {
        #region Properties
        /// <summary>
        /// Gets/sets the email address that will be the recipient of the report
        /// </summary>
        public string Address { get; set; }


        /// <summary>
        /// Gets/sets a list of entity framework relationship to link to this email using this email's id
        /// </summary>
        public List<ReportConfiguration> ReportConfigurations { get; set; }

        #endregion 

        #region Constructors

        /// <summary>
        /// Create an empty object and let the entity framework load the data here
        /// </summary>
        public Email() { }

        /// <summary>
        /// Creates a new recipient entity with the email address specified by 
        /// infomation passed
        /// </summary>
        /// <param name="emailAddress"></param>
        public Email(string emailAddress)
        {
            // The address is stored as given; ReportConfigurations stays null until the entity
            // framework fills it.
            Address = emailAddress;
        }
        #endregion 

    }
}
