using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base
{
    /// <summary>
    /// Installed and TotalInstalled are separate counts; this class does not relate them to each
    /// other.
    /// </summary>
    [DataContract]
    public class PatchDeviceSummary : Entry
    {
        /// <summary>
        /// Specifies the total number of missing patches
        /// </summary>
        [DataMember]
        public long TotalMissing { get; set; }

        /// <summary>
        /// Specifies the total number of installed patches
        /// </summary>
        [DataMember]
        public long TotalInstalled { get; set; }

        /// <summary>
        /// Specifies the total number of installed patches on a device
        /// </summary>
        [DataMember]
        public long Installed { get; set; }

        /// <summary>
        /// Specifies the device name
        /// </summary>
        [DataMember]
        public string DeviceName { get; set; }

        /// <summary>
        /// Specifies the timestamp of the summary
        /// </summary>
        [DataMember]
        [SqlColumnType("datetime2")]
        public DateTime Date { get; set; }

        /// <summary>
        /// Parameterized Constructor
        /// </summary>
        public PatchDeviceSummary(long totalMissing, long totalInstalled, long installed, string deviceName, DateTime date)
        {
            // The counts are stored as given, with no check that they are consistent or
            // non-negative.
            this.TotalMissing = totalMissing;
            this.TotalInstalled = totalInstalled;
            this.Installed = installed;
            this.DeviceName = deviceName;
            this.Date = date;
        }

        //empty constructor
        public PatchDeviceSummary() { }
    }

    /// <summary>
    /// Does not derive from Entry, so it has no Id or Timestamp; the date index is unique, so only
    /// one summary can be stored for a given date.
    /// </summary>
    [DataContract]
    public class PatchSummary
    {
        /// <summary>
        /// Specifies the total number of missing patches
        /// </summary>
        [DataMember]
        public long TotalMissing { get; set; }

        /// <summary>
        /// Specifies the total number of patches installed
        /// </summary>
        [DataMember]
        public long TotalInstalled { get; set; }

        /// <summary>
        /// Specifies the total number of associated devices
        /// </summary>
        [DataMember]
        public long TotalDevices { get; set; }

        /// <summary>
        /// Specifies the date of the associated summary
        /// </summary>
        [DataMember]
        [Index(IsUnique = true)]
        [SqlColumnType("datetime2")]
        public DateTime Date { get; set; }

        /// <summary>
        /// Specifies the Parameterized Constructor
        /// </summary>
        public PatchSummary(long totalMissing, long totalInstalled, long totalDevices, DateTime date)
        {
            // Parameters arrive as missing, installed, devices but are assigned in reverse order;
            // the order has no effect.
            this.TotalDevices = totalDevices;
            this.TotalInstalled = totalInstalled;
            this.TotalMissing = totalMissing;
            this.Date = date;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public PatchSummary(PatchSummary summary)
        {
            // Copies all four values, so the copy matches the source on the unique date.
            this.TotalDevices = summary.TotalDevices;
            this.TotalInstalled = summary.TotalInstalled;
            this.TotalMissing = summary.TotalMissing;
            this.Date = summary.Date;
        }

        //empty constructor
        public PatchSummary() { }
    }

    /// <summary>
    /// There is no empty constructor, so creating a search always requires a title and a date.
    /// </summary>
    [DataContract]
    public class PatchSearch
    {
        /// <summary>
        /// Specifies the patch title
        /// </summary>
        [DataMember]
        public string PatchTitle { get; set; }

        /// <summary>
        /// Specifies the patch date
        /// </summary>
        [DataMember]
        [SqlColumnType("datetime2")]
        public DateTime PatchDate { get; set; }

        /// <summary>
        /// Specifies the Parameterized Constructor
        /// </summary>
        public PatchSearch(string patchTitle, DateTime patchDate)
        {
            this.PatchDate = patchDate;
            this.PatchTitle = patchTitle;
        }
    }

    /// <summary>
    /// PatchInfo_Id holds the key of the owning PatchInfo; PatchInfo is the matching navigation
    /// reference.
    /// </summary>
    [DataContract]
    public class PatchDescription : Entry
    {
        /// <summary>
        /// Patch Info identifying a patch
        /// </summary>
        [DataMember]
        public int PatchInfo_Id { get; set; }

        /// <summary>
        /// patch description and language
        /// </summary> 
        [DataMember]
        public PatchInfo PatchInfo { get; set; }

        /// <summary>
        /// Describes language
        /// </summary>
        [DataMember]
        public string Language { get; set; }

        /// <summary>
        /// Patch description specifed by language
        /// </summary>
        [DataMember]
        public string Description { get; set; }




        /// <summary>
        /// Parameterized constructor
        /// </summary>
        /// <param name="language">Description Language</param>
        /// <param name="description">Description</param>
        public PatchDescription(string language, string description)
        {
            // Leaves PatchInfo and PatchInfo_Id unset; the owning patch must be linked before it
            // is saved.
            Language = language;
            Description = description;
        }

        //Empty constructor
        public PatchDescription()
        {
        }
    }
}
