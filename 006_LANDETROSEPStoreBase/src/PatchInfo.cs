using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using LANDETRO.Common.Utilities;

namespace LANDETRO.SEP.Store.Base
{
    /// <summary>
    /// Represents the information that was extracted about a patch
    /// </summary>
    [DataContract]
    public class PatchInfo : Patch, IEquatable<PatchInfo>
    {
        /// <summary>
        /// The hash joins title, device name and the date converted to universal time, so the same
        /// moment logged in different zones gives one hash.
        /// </summary>
        public static string GenerateHash(string title, string deviceName, DateTime date)
        {
            // The date text uses the current culture's format, so the same values can hash
            // differently on machines with different culture settings.
            return LANDETRO.Common.Utilities.Hash.ComputeSHA256(new string[] { title, deviceName, date.ToUniversalTime().ToString() });
        }

        /// <summary>
        /// unique string built using name, hostname and date
        /// </summary>
        [DataMember]
        [MaxLength(200)]
        [Index("IX_Hash", IsUnique=true)]
        public string Hash { 
            // Hash is always computed from Title, Hostname and the Date declared in this class, so
            // changing any of them changes the unique key.
            get
            {
                return GenerateHash(Title, Hostname, Date);
            }
            // The private setter exists so serializers and Entity Framework can assign the value;
            // whatever they assign is discarded.
            private set
            {
                // do nothing
            }
        }

        /// <summary>
        /// Specifies the hostname on which the patch was processed.
        /// </summary>
        [DataMember]
        public string Hostname { get; set; }

        /// <summary>
        /// Specifies the IP Address on which the patch was processed.
        /// </summary>
        [DataMember]
        public string IPAddress { get; set; }

        /// <summary>
        /// Specifies the Impact of the patch
        /// </summary>
        [DataMember]
        [Required]
        public PatchImpact Impact { get; set; }

        /// <summary>
        /// Specified the patch status
        /// </summary>
        [DataMember]
        [Required]
        [Index("IX_Status")]
        public PatchStatus Status { get; set; }

        /// <summary>
        /// Specifies the Timestamp of the patch Information
        /// </summary>
        [DataMember]
        [Required]
        [SqlColumnType("datetime2")]
        public DateTime Date { get; set; }

        /// <summary>
        /// Specifies the Scan timestamp of the patch information
        /// </summary>
        [DataMember]
        [Required]
        [SqlColumnType("datetime2")]
        public DateTime ScanDate { get; set; }

        /// <summary>
        /// Specifies the title of the patch 
        /// </summary>
        [DataMember]
        [Required]
        public string Title { get; set; }

        /// <summary>
        /// Specifies the vendor specific patch id
        /// </summary>
        [DataMember]
        public string BulletinID { get; set; }

        /// <summary>
        /// Specifies the vendor specific location url
        /// </summary>
        [DataMember]
        public string LocationURL { get; set; }

        /// <summary>
        /// Specifies the patch Description
        /// </summary>
        [DataMember]
        public List<PatchDescription> Descriptions { get; set; }

        /// <summary>
        /// Specifies the software affected by the patch
        /// </summary>
        [DataMember]
        public string AffectedSoftware { get; set; }

        /// <summary>
        /// Specifies the Microsoft Q Number, if exists.
        /// </summary>
        [DataMember]
        public string QNumber { get; set; }

        /// <summary>
        /// Specifies the patch version
        /// </summary>
        [DataMember]
        public string Version { get; set; }

        /// <summary>
        /// Specifies the operating system running at the time of patch gathering
        /// </summary>
        [DataMember]
        public string OS { get; set; }

        /// <summary>
        /// Specifies the date on which the patch was found (e.g. the date on which the patch was identified as being required on the given computer)
        /// </summary>
        [DataMember]
        [SqlColumnType("datetime2")]
        public DateTime? FoundDate { get; set; }

        /// <summary>
        /// Specifies the date on which the patch was installed
        /// </summary>
        [DataMember]
        [SqlColumnType("datetime2")]
        public DateTime? InstalledDate { get; set; }

        /// <summary>
        /// Specifies the date on which the patch failed to install
        /// </summary>
        [DataMember]
        [SqlColumnType("datetime2")]
        public DateTime? FailedDate { get; set; }

        /// <summary>
        /// Specifies whether the patch can be uninstalled
        /// </summary>
        [DataMember]
        [Required]
        public bool IsUninstallable { get; set; }

        /// <summary>
        /// Specifies whether the patch is a candidate for deployment
        /// </summary>
        [DataMember]
        public bool IsDeployable { get; set; }

        //Empty constructor
        public PatchInfo()
        {
        }

        /// <summary>
        /// Parameterized constructor
        /// </summary>
        /// <param name="hostname">Display name of device the patch was found on</param>
        /// <param name="application">Assigned application patch has been attributed to through the product module used for gathering the patch</param>
        /// <param name="vendor">Assigned vendor name for the patch source</param>
        /// <param name="patchDigest">File digest of the patch</param>
        /// <param name="impact">Assigned patch impact rating</param>
        /// <param name="status">Status of the patch</param>
        /// <param name="date">Date associated with the patch data (at file / scan level)</param>
        /// <param name="name">Name of the patch</param>
        /// <param name="bulletinid">Assigned bulletin identifier</param>
        /// <param name="locationUrl">Associated location url for the patch</param>
        /// <param name="descriptions">Associated patch descriptions</param>
        /// <param name="affectedSoftware">Software affected by the patch</param>
        /// <param name="qNumber">Associated microsoft qnumber</param>
        /// <param name="isUninstallable">Whether the patch is uninstallable</param>
        /// <param name="isMajorVersionUpgrade">Whether the patch is a major version upgrade</param>
        /// <param name="isDeployable">Whether the patch is a candidate for deployment</param>
        /// <param name="oS">Operating system patch was identified on</param>
        /// <param name="ipAddress">IP Address of device the patch was found on</param>
        /// <param name="dateFound">Date the patch was found (initial scan date)</param>
        /// <param name="dateInstalled">Date the patch was found to be installed</param>
        public PatchInfo(string hostname, string application, string vendor,
                                    string patchDigest, PatchImpact impact, PatchStatus status, DateTime date,
                                    string name, string bulletinid, string locationUrl, List<PatchDescription> descriptions,
                                    string affectedSoftware, string qNumber, bool isUninstallable, bool isMajorVersionUpgrade, bool isDeployable,
                                    string oS, string ipAddress, DateTime? dateFound = null, DateTime? dateInstalled = null)
        {
            // ScanDate, FailedDate, UpdateType and Version are not set by this constructor and
            // keep their defaults.
            this.Hostname = hostname;
            this.Application = application;
            this.Vendor = vendor;
            this.PatchDigest = patchDigest;
            this.Impact = impact;
            this.Status = status;
            // This class declares its own Date and Title, hiding those on Patch; only the hiding
            // members are set here, so the base Patch values stay empty.
            this.Date = date;
            this.Title = name;
            this.BulletinID = bulletinid;
            this.LocationURL = locationUrl;
            this.Descriptions = descriptions;
            this.AffectedSoftware = affectedSoftware;
            this.QNumber = qNumber;
            this.IsUninstallable = isUninstallable;
            this.OS = oS;
            this.IPAddress = ipAddress;
            this.InstalledDate = dateInstalled;
            this.FoundDate = dateFound;
            this.IsMajorVersionUpgrade = isMajorVersionUpgrade;
            this.IsDeployable = isDeployable;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="patchInfo">Source patch information</param>
        public PatchInfo(PatchInfo patchInfo)
        {
            this.AffectedSoftware = patchInfo.AffectedSoftware;
            this.Application = patchInfo.Application;
            this.BulletinID = patchInfo.BulletinID;
            this.Date = patchInfo.Date;
            // The descriptions list is shared with the source, not duplicated, so changes to it
            // show in both objects.
            this.Descriptions = patchInfo.Descriptions;
            this.FoundDate = patchInfo.FoundDate;
            this.Hostname = patchInfo.Hostname;
            this.IPAddress = patchInfo.IPAddress;
            this.InstalledDate = patchInfo.InstalledDate;
            this.IsUninstallable = patchInfo.IsUninstallable;
            this.Impact = patchInfo.Impact;
            this.LocationURL = patchInfo.LocationURL;
            this.OS = patchInfo.OS;
            this.PatchDigest = patchInfo.PatchDigest;
            this.QNumber = patchInfo.QNumber;
            this.ScanDate = patchInfo.ScanDate;
            this.Status = patchInfo.Status;
            this.Title = patchInfo.Title;
            this.Vendor = patchInfo.Vendor;
            this.FailedDate = patchInfo.FailedDate;
            // Id and Timestamp are copied as well, so the copy refers to the same stored row as
            // the source.
            this.Id = patchInfo.Id;
            this.Timestamp = patchInfo.Timestamp;
            this.UpdateType = patchInfo.UpdateType;
            this.Version = patchInfo.Version;
            this.IsMajorVersionUpgrade = patchInfo.IsMajorVersionUpgrade;
            this.IsDeployable = patchInfo.IsDeployable;
        }

        /// <summary>
        /// Determines if two patches are equivalent based on the Hash
        /// </summary>
        public bool Equals(PatchInfo y)
        {
            // Throws if y is null, since it reads y.Hash directly.
            return this.Hash == y.Hash;
        }

        /// <summary>
        /// Returns a hash derived from the Hash value, matching Equals, so equal patches share a hash bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Hash.GetHashCode();
        }

    }
}
