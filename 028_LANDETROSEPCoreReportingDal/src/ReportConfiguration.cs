using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.Data;

namespace LANDETRO.SEP.Core.Reporting.Dal
{
    /// <summary>
    /// Stores configuration for a report including the report parameters that this report is generated with
    /// and a list of recipients with which the report should be emailed
    /// </summary>
    [DataContractAttribute]
    public class ReportConfiguration : Entity
    {

        #region Public Properties

        /// <summary>
        /// Gets/sets the name for this report
        /// </summary>
        [DataMember]
        public string Name { get; set; }


        /// <summary>
        /// Gets/sets the descriptiomn for the report
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Gets/sets the user thats created this report
        /// </summary>
        [DataMember]
        public string CreatedBy { get; set; }

        /// <summary>
        /// The guid of this report must be unique, because this is used to identify this report throughout
        /// the system
        /// </summary>
        [DataMember]
        public string Guid { get; set; }

        /// <summary>
        /// Gets/sets the report type id that corresponds to the file to invoke
        /// </summary>
        [DataMember]
        public int ReportTypeId { get; set; }

        /// <summary>
        /// Gets/sets the report document type
        /// </summary>
        [DataMember]
        public ReportDocumentType ReportDocumentType { get; set; }

        /// <summary>
        /// Gets/sets the report access type for this report eg: public, or private.
        /// </summary>
        [DataMember]
        public ReportAccessType ReportAccessType { get; set; }

        /// <summary>
        /// Gets/sets a list of entity framework relationship to link to this report configuration using the report
        /// configuration guid
        /// </summary>
        [DataMember]
        public List< Owner> ReportOwners { get; set; }

        /// <summary>
        /// Gets/sets the recipients for this object
        /// </summary>
        [DataMember]
        public List<Email> ForwardTo { get; set; }

        /// <summary>
        /// True if the report should be attached rather than embedded into the email
        /// </summary>
        [DataMember]
        public bool IsAttachment { get; set; }

        /// <summary>
        /// True if this report is marked as a favourite
        /// </summary>
        [DataMember]
        public bool IsFavourite { get; set; }

        /// <summary>
        /// True if the the owner wants to receive an email notification on generate
        /// </summary>
        [DataMember]
        public bool SendNotification { get; set; }

        /// <summary>
        /// XML of the filters applied on this report
        /// </summary>
        [DataMember]
        public string FiltersAsXml { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the report configuration
        /// and assigns a guid to this report
        /// </summary>
        public ReportConfiguration(string name
                                    , string description
                                    , string createdBy
                                    , int reportTypeId
                                    , ReportDocumentType reportDocumentType
                                    , ReportAccessType reportAccessType
                                    , IEnumerable<Owner> owners
                                    , IEnumerable<Email> emailAddresses
                                    , string filtersAsXml
                                    , bool isAttachment
                                    , bool isFavourite
                                    , bool sendNotification)
        {

            //Asign a guid
            this.Guid = System.Guid.NewGuid().ToString();

            //Fill the rest of the properties
            this.CreatedBy = createdBy;
            // The fields below are copied as passed, with no null or range checks.
            this.Name = name;
            // Stored as given.
            this.Description = description;
            // Used later by ResolveFilter to interpret FiltersAsXml, so it must match the stored
            // filter format.
            this.ReportTypeId = reportTypeId;
            // Stored as given.
            this.ReportDocumentType = reportDocumentType;
            // Stored as given.
            this.ReportAccessType = reportAccessType;
            // The sequence is copied into a new list, so later changes to the caller's collection
            // are not seen; null throws ArgumentNullException.
            this.ReportOwners = new List<Owner>(owners);
            // Copied like the owners; a null sequence throws ArgumentNullException.
            this.ForwardTo = new List<Email>(emailAddresses );
            // Stored unparsed; it is turned back into filters in AsReportConfigData.
            this.FiltersAsXml = filtersAsXml;
            // Stored as given.
            this.IsAttachment = isAttachment;
            // Stored as given.
            this.IsFavourite = isFavourite;
            // Stored as given.
            this.SendNotification = sendNotification;

        }


        /// <summary>
        /// Use this constructor to reconstruct a report configuration from a data transfer
        /// object
        /// </summary>
        /// <param name="source">The data transfer object to reconstruct from.</param>
        public ReportConfiguration(ReportConfigData source)
        {
            //Check for null value
            if (source == null)
            {
                // Null input is reported as a casting failure instead of a NullReferenceException
                // further down.
                throw new SEPReportingServiceException(ReportingServiceErrorType.CastingReportConfigDataFailed);
            }


            //Create the owners
            IEnumerable<Owner> owners = source.ReportOwners.Select(owner => new Owner(owner));

            //Create the email addresses
            IEnumerable<Email> emails = source.ForwardTo.Select(email => new Email(email));

            //Copy the data over
            this.CreatedBy = source.CreatedBy;
            // The fields below are copied from the transfer object; nothing new is generated here.
            this.Description = source.Description;
            // Throws if ReportFilters is null; filters are stored only as their XML string.
            this.FiltersAsXml = source.ReportFilters.AsXmlString();
            // Materializes the deferred Select; a null ForwardTo on the source throws here.
            this.ForwardTo = new List<Email>(emails);
            // The transfer object's guid is kept, so this rebuilds an existing report rather than
            // minting a new identity.
            this.Guid = source.Guid;
            // Stored as given.
            this.IsAttachment = source.IsAttachment;
            // Stored as given.
            this.IsFavourite = source.IsFavourite;
            // Stored as given.
            this.Name = source.Name;
            // Stored as given.
            this.ReportAccessType = source.ReportAccessType;
            // Stored as given.
            this.ReportDocumentType = source.ReportDocumentType;
            // Materializes the owners; a null ReportOwners on the source throws here.
            this.ReportOwners = new List<Owner>(owners);
            // Stored as given.
            this.ReportTypeId = source.ReportTypeId;
            // Stored as given.
            this.SendNotification = source.SendNotification;
        }

        /// <summary>
        /// Convert the datastore entity to use in the enttiy framework(empty constructor).
        /// <remarks>
        /// Is important to set the default Guid and report type to avoid problems.
        /// </remarks>
        /// </summary>
        private ReportConfiguration() : 
            this(string.Empty,
                 string.Empty,
                 string.Empty,
                 default(int),
                 default(ReportDocumentType),
                 default(ReportAccessType),
                 Enumerable.Empty<Owner>(),
                 Enumerable.Empty<Email>(), 
                 string.Empty,
                 default(bool),
                 default(bool),
                 default(bool))
        { }
        
        #endregion

        #region Methods

        /// <summary>
        /// Adds the userguid to this report. The userguid given must be the unique identifier
        /// of the userToken. This report will be visible for other users when the user
        /// is not the ReportOwner(Public Access Only, Private None). 
        /// </summary>
        /// <param name="userGuid"></param>
        public void AddUser(string userGuid)
        {
            //Add the user
            this.ReportOwners.Add(new Owner(userGuid));
        }

        /// <summary>
        /// Removes the report ownership for the specified user, so that the user will
        /// no longer have access to this report, as long as the access is public.
        /// </summary>
        /// <param name="userGuid"></param>
        public void RemoveUser(string userGuid)
        {
            //Remove the specified user
            this.ReportOwners.RemoveAll(o => { return o.OwnerGuid.Equals(userGuid, StringComparison.InvariantCultureIgnoreCase); });
        }
        
        /// <summary>
        /// Converts this report entity into a data transfer object
        /// </summary>
        /// <returns>The report data transfer object</returns>
        public ReportConfigData AsReportConfigData()
        {
            //Get the owner guid and the forward to email addr
            var owners = this.ReportOwners.Select(owner => owner.OwnerGuid);
            // Select is lazy; addresses are read when ReportConfigData enumerates them, not here.
            var toResolve = this.ForwardTo
                                .Select(email => email.Address);

            //Get the filter
            ReportFilters filter = Base.Utilities.ResolveFilter(this.ReportTypeId, this.FiltersAsXml);

            //Return it
            return new ReportConfigData(
                        Name
                        , Description
                        , CreatedBy
                        , ReportTypeId
                        , ReportDocumentType
                        , ReportAccessType
                        , owners
                        , toResolve
                        , filter
                        , IsAttachment
                        , IsFavourite
                        , SendNotification
                        ) { Guid = Guid };
        }
        #endregion
    }
}
