/*
 * Serializable record of one device access event on an endpoint. It captures which device and
 * computer were involved, the access status and type, the user, and the time. It also records the
 * device category, the application, process and file involved, and vendor, product and serial
 * identifiers.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LANDETRO.SEP.Store.Base.Data.EndpointControl
{
    [DataContract]
    public class DeviceAccessAlert : Entry
    {
        [DataMember]
        public string DeviceId { get; set; }

        [DataMember]
        public string ComputerName { get; set; }

        /// <summary>
        /// Status and AccessType are enum values, while RequestedAccess further down is free text.
        /// </summary>
        [DataMember]
        public AccessStatus Status { get; set; }

        [DataMember]
        public AccessType AccessType { get; set; }

        [DataMember]
        public string UserName { get; set; }

        /// <summary>
        /// Date is non-nullable and mapped to datetime2, whose range covers DateTime.MinValue,
        /// unlike SQL datetime.
        /// </summary>
        [DataMember]
        [SqlColumnType("datetime2")]
        public DateTime Date { get; set; }

        [DataMember]
        public DeviceCategory Device { get; set; }

        [DataMember]
        public string ApplicationName { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string VendorId { get; set; }

        [DataMember]
        public string Serial { get; set; }

        [DataMember]
        public string FilePath { get; set; }

        [DataMember]
        public string Category { get; set; }

        [DataMember]
        public string SystemClass { get; set; }

        [DataMember]
        public string ConnectivityPort { get; set; }

        [DataMember]
        public string ProductId { get; set; }

        [DataMember]
        public string ProcessId { get; set; }

        /// <summary>
        /// Hide is nullable, so an alert can carry no hide setting at all.
        /// </summary>
        [DataMember]
        public bool? Hide { get; set; }

        [DataMember]
        public string RequestedAccess { get; set; }
    }
}
