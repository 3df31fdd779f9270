/*
 * Describes a saved report: its naming, owner and recipient lists, output and access settings, and
 * the filter object that drives it, all exposed as data contract members. Every constructor
 * funnels through the main one, which generates a new GUID and copies the owner and address
 * sequences into fresh lists. The copy constructor also carries over the tenant name. AddUser and
 * RemoveUser edit the owner list, and GetReportType maps the stored integer id back to the enum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    [DataContract]
    public partial class ReportConfigData
    {
        [DataMember]
        public string TenantName { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string CreatedBy { get; set; }

        [DataMember]
        public string Guid { get; set; }

        [DataMember]
        public int ReportTypeId { get; set; }

        [DataMember]
        public ReportDocumentType ReportDocumentType { get; set; }

        [DataMember]
        public ReportAccessType ReportAccessType { get; set; }

        [DataMember]
        public List<string> ReportOwners { get; set; }

        [DataMember]
        public List<string> ForwardTo { get; set; }

        /// <summary>
        /// Declared as the abstract base type; the known type list on ReportFilters lets the
        /// serializer carry the derived filter objects here.
        /// </summary>
        [DataMember]
        public ReportFilters ReportFilters { get; set; }

        [DataMember]
        public bool IsAttachment { get; set; }

        [DataMember]
        public bool IsFavourite { get; set; }

        [DataMember]
        public bool SendNotification { get; set; }

        public ReportConfigData(string name, string description, string createdBy, int reportTypeId,
                                ReportDocumentType reportDocumentType,
                                ReportAccessType reportAccessType,
                                IEnumerable<string> owners,
                                IEnumerable<string> emailAddresses,
                                ReportFilters reportFilters, bool isAttachment,
                                bool isFavourite,
                                bool sendNotification)
        {
            // A new GUID is created on every construction, so an object made with the copy
            // constructor gets its own identity rather than the source's.
            this.Guid = System.Guid.NewGuid().ToString();
            this.CreatedBy = createdBy;
            this.Name = name;
            this.Description = description;
            this.ReportTypeId = reportTypeId;
            this.ReportDocumentType = reportDocumentType;
            this.ReportAccessType = reportAccessType;
            // Owners and addresses are copied into new lists, so later changes to the caller's
            // collections do not show here. A null sequence makes the List constructor throw
            // ArgumentNullException.
            this.ReportOwners = new List<String>(owners);
            this.ForwardTo = new List<string>(emailAddresses);
            this.ReportFilters = reportFilters;
            this.IsAttachment = isAttachment;
            this.IsFavourite = isFavourite;
            this.SendNotification = sendNotification;
        }

        /// <summary>
        /// The owner and recipient lists are duplicated through the main constructor, but
        /// ReportFilters refers to the same object as in the source.
        /// </summary>
        public ReportConfigData(ReportConfigData reportConfigData):this(reportConfigData.Name,
                                                                        reportConfigData.Description,
                                                                        reportConfigData.CreatedBy,
                                                                        reportConfigData.ReportTypeId,
                                                                        reportConfigData.ReportDocumentType,
                                                                        reportConfigData.ReportAccessType,
                                                                        reportConfigData.ReportOwners,
                                                                        reportConfigData.ForwardTo,
                                                                        reportConfigData.ReportFilters,
                                                                        reportConfigData.IsAttachment,
                                                                        reportConfigData.IsFavourite,
                                                                        reportConfigData.SendNotification)
        {
            // TenantName is not a parameter of the main constructor, so it is copied separately
            // here.
            this.TenantName = reportConfigData.TenantName;
        }

        /// <summary>
        /// Yields an empty configuration: empty strings, type id 0, PDF output, private access,
        /// empty lists and no filters.
        /// </summary>
        private ReportConfigData()
            : this(string.Empty, string.Empty, string.Empty, 0, ReportDocumentType.Pdf, ReportAccessType.Private, Enumerable.Empty<string>(), Enumerable.Empty<string>(), null,false,false, false)
        {                                                         
        }

        /// <summary>
        /// There is no duplicate check: adding the same GUID twice leaves two entries.
        /// </summary>
        public void AddUser(string userGuid)
        {
            ReportOwners.Add(userGuid);
        }

        /// <summary>
        /// Matching ignores case under the invariant culture and removes every match. For example,
        /// owners ["AbC", "abc", "x"] after RemoveUser("ABC") leave ["x"].
        /// </summary>
        public void RemoveUser(string userGuid)
        {
            ReportOwners.RemoveAll(o => o.Equals(userGuid, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Any id that is not a named member of ReportType falls back to ReportType.New rather than
        /// being cast to an undefined enum value.
        /// </summary>
        public ReportType GetReportType()
        {
            if (Enum.IsDefined(typeof (ReportType), ReportTypeId))
                return (ReportType) ReportTypeId;

            return ReportType.New;
        }
    }
}
