// Stands in for the data types of the maker's accounts and licensing web-service client.
namespace Unicorn.AccountsApi.Client.Models.Dto
{
    using System;
    using System.Collections.Generic;
    using Unicorn.AccountsApi.Client.Helpers;

    /// <summary>
    /// The billing state of a registration or of one of its licences.
    /// </summary>
    public enum RegistrationBillingStatus
    {
        NotPaid,
        Paid,
        Cancelled,
        OnOverage,
        CancelledBeforeGoingLive,
        Disabled,
    }

    /// <summary>
    /// A product registration and the licences it holds.
    /// </summary>
    public class RegistrationOverview
    {
        public RegistrationOverview()
        {
            Licenses = new List<License>();
        }

        public string ProductInstanceId { get; set; }

        public bool IsManagedServiceProvider { get; set; }

        public RegistrationBillingStatus? BillingStatus { get; set; }

        public List<License> Licenses { get; set; }
    }

    public class Product
    {
        public string ProductCode { get; set; }
    }

    /// <summary>
    /// One licence of a registration.
    /// </summary>
    public class License
    {
        public int Id { get; set; }

        public Product Product { get; set; }

        public bool IsTrial { get; set; }

        public bool IsExpired { get; set; }

        public bool IsNotForResale { get; set; }

        public RegistrationBillingStatus BillingStatus { get; set; }

        /// <summary>
        /// How long the licence has been in its billing state.
        /// </summary>
        public TimeSpan? BillingStatusTime { get; set; }

        public int? DeviceCount { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }
    }

    /// <summary>
    /// The usage counts a product reports for one group on one day.
    /// </summary>
    public class Usage
    {
        public string ClientId { get; set; }

        public string GroupId { get; set; }

        public string ProductInstanceId { get; set; }

        public DateTime UsageDate { get; set; }

        public ParameterCollection UsageParameters { get; set; }

        public string Version { get; set; }
    }
}
