using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.Licensing.Base
{
    /// <summary>
    /// Enum mapping possible billing status by LANDETRO Cloud.
    /// </summary>
    public enum BillingStatus
    {
        //
        // Summary:
        //     Undefined state.
        Undefined = 0,
        //
        // Summary:
        //     Account has not been paid in the month.
        NotPaid = 1,
        //
        // Summary:
        //     Account fully paid for the month.
        Paid = 2,
        //
        // Summary:
        //     Account was cancelled using the cancellation URL.
        Cancelled = 4,
        //
        // Summary:
        //     Account is paid but on overage (more than available devices in use).
        OnOverage = 5
    }

    /// <summary>
    /// One per-service license as reported by the cloud. Fields are serialized directly and exposed
    /// read-only, so the state is set only by the constructor or by deserialization.
    /// </summary>
    [DataContract]
    public class LicenseInfo
    {
        /// <summary>
        /// Represents the service for this license.
        /// </summary>
        [DataMember]
        private ServiceCode service;

        /// <summary>
        /// 30-day trial license.
        /// </summary>
        [DataMember]
        private bool isTrial;

        /// <summary>
        /// Wether the license is expired or not.
        /// </summary>
        [DataMember]
        private bool isExpired;

        /// <summary>
        /// Not For Resale - True if this license belongs to a technology parter
        /// </summary>
        [DataMember]
        private bool isNotForResale;

        /// <summary>
        /// Billing status
        /// </summary>
        [DataMember]
        private BillingStatus billStatus;

        /// <summary>
        /// Number of devices allowed on the license.
        /// </summary>
        [DataMember]
        private int devicesAllowed;

        /// <summary>
        /// Access start date for this service.
        /// </summary>
        [DataMember]
        private DateTime licenseStartDate;

        /// <summary>
        /// Access end date for this service.
        /// </summary>
        [DataMember]
        private DateTime licenseEndDate;

        /// <summary>
        /// Time the license has been in the current billing status.
        /// </summary>
        [DataMember]
        private TimeSpan billingStatusTime;

        /// <summary>
        /// Some license types are grace period enabled.
        /// </summary>
        [DataMember]
        private TimeSpan gracePeriod;

        /// <summary>
        /// Stores values as given with no range checks. A negative devicesAllowed or an end date
        /// earlier than the start date is accepted.
        /// </summary>
        public LicenseInfo(ServiceCode service, bool isTrial, bool isExpired, bool isNotForResale, BillingStatus billStatus,
            int devicesAllowed, DateTime licenseStartDate, DateTime licenseEndDate, TimeSpan billingStatusTime, TimeSpan gracePeriod)
        {
            this.service = service;
            this.isTrial = isTrial;
            this.isExpired = isExpired;
            this.isNotForResale = isNotForResale;
            this.billStatus = billStatus;
            this.devicesAllowed = devicesAllowed;
            this.licenseStartDate = licenseStartDate;
            this.licenseEndDate = licenseEndDate;
            this.billingStatusTime = billingStatusTime;
            this.gracePeriod = gracePeriod;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Service: {0}, IsValid: {1}, IsTrial: {2}, NFR: {3}, BillStatus: {4}, Devices: {5}, Start: {6}, End: {7}, BillingStatusTime: {8}",
                this.Service, this.IsValid, this.IsTrial, this.IsNotForResale, this.BillStatus, this.DevicesAllowed, this.LicenseStartDate, this.LicenseEndDate, this.BillingStatusTime);
        }

        /// <summary>
        /// Determines if the license is valid in the current date/time or not.
        /// </summary>
        /// <remarks>
        /// Checks expired flag, billing status, and accommodated for grace period.
        /// The grace perioid is configured in days, so the exact check up to 10:00:00 is math.toint(gracePeriod.days)=10. 
        /// The number of ticks is not taken into consideration
        /// </remarks>
        /// <returns>true if the license is valid at the moment, false otherwise.</returns>
        public bool IsValid
        {
            get
            {
                // The paid and unpaid checks apply only to unexpired licenses. A NotPaid license
                // counts only when it is a trial or not-for-resale, and Undefined or Cancelled
                // never pass here.
                if (!IsExpired)
                {
                    if (BillStatus == BillingStatus.Paid)
                        return true;
                    else if (BillStatus == BillingStatus.NotPaid && IsTrial)
                        return true;
                    else if (BillStatus == BillingStatus.NotPaid && IsNotForResale)
                        return true;
                }

                // Overage and grace are checked even for expired licenses, so either one can keep
                // an expired or unpaid license valid.
                if (InOveragePeriod)
                    return true;

                if (InGracePeriod)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// How many days after a certain account interval passed does it continue to be valid.
        /// </summary>
        public static int GracePeriodWindow
        {
            get
            {
                // Days; shared by the InGracePeriod check and the GracePeriodEnds date.
                return 10;
            }
        }

        /// <summary>
        /// Number of days allowed for overage being valid.
        /// </summary>
        public static int OverageDaysAllowed
        {
            get
            {
                // Compared with whole days of BillingStatusTime, inclusive of the limit.
                return 10; // *** WARN *** MUST match the defintion @ CloudBranch.
            }
        }

        /// <summary>
        /// License and therefore service is expired.
        /// </summary>
        public bool IsExpired
        {
            get
            {
                return isExpired;
            }
        }

        /// <summary>
        /// Returns the service for this license.
        /// </summary>
        public ServiceCode Service
        {
            get
            {
                return service;
            }
        }

        /// <summary>
        /// 30-day trial license.
        /// </summary>
        public bool IsTrial
        {
            get
            {
                return isTrial;
            }
        }

        /// <summary>
        /// Indicates whether the license is in a grace period. See IsValid on details for grace period.
        /// </summary>
        public bool InGracePeriod
        {
            get
            {
                // Uses only the whole-day part of gracePeriod. With a window of 10, 9 days 23
                // hours is still inside the window and exactly 10 days is outside. The flag holds
                // only for expired licenses.
                return this.IsExpired && this.gracePeriod.Days < GracePeriodWindow;
            }
        }

        /// <summary>
        /// Returns the DateTime that marks the end of the grace priod based on LicenseEndDate and GracePeriodWindow.
        /// </summary>
        public DateTime GracePeriodEnds
        {
            get
            {
                // Derived from the end date plus the fixed window, independent of the gracePeriod
                // value. For example, an end date of the 1st gives a grace end on the 11th.
                return this.LicenseEndDate.AddDays(GracePeriodWindow);
            }
        }

        /// <summary>
        /// Indicates whether the license is n overage period. See IsValid on details for grace period.
        /// </summary>
        public bool InOveragePeriod
        {
            get
            {
                if (this.BillStatus == BillingStatus.OnOverage)
                {
                    // Inclusive: with a limit of 10, day 10 of overage is still valid and day 11
                    // is not. Only OnOverage status can qualify.
                    return this.BillingStatusTime.Days <= LicenseInfo.OverageDaysAllowed;
                }
                return false;
            }
        }

        /// <summary>
        /// Indicates whether the license is yearly or not.
        /// </summary>
        public bool IsYearly
        {
            get
            {
                // Whole days between start and end. A 365-day term gives 365, which counts as
                // yearly, and a 31-day term does not. The 330 threshold allows for short yearly
                // terms. A negative span is never yearly.
                return (this.LicenseEndDate - this.LicenseStartDate).Days > 330;
            }
        }

        /// <summary>
        /// Not For Resale - True if this license belongs to a technology parter
        /// </summary>
        public bool IsNotForResale
        {
            get
            {
                return isNotForResale;
            }
        }

        /// <summary>
        /// Returns the billing status for this service.
        /// </summary>
        public BillingStatus BillStatus
        {
            get
            {
                return billStatus;
            }
        }

        /// <summary>
        /// Returns the number of devices allowed to use this service.
        /// </summary>
        public int DevicesAllowed
        {
            get
            {
                return devicesAllowed;
            }
        }

        /// <summary>
        /// Returns the date at which this service license starts.
        /// </summary>
        public DateTime LicenseStartDate
        {
            get
            {
                return licenseStartDate;
            }
        }

        /// <summary>
        /// Returns the date at which this service license expires.
        /// </summary>
        public DateTime LicenseEndDate
        {
            get
            {
                return licenseEndDate;
            }
        }

        /// <summary>
        /// The days that the license has been in the current status. For example, paid status has been active for X days.
        /// </summary>
        public TimeSpan BillingStatusTime
        {
            get
            {
                return this.billingStatusTime;
            }
        }
    }
}
