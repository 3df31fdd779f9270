using System;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.Licensing.Base;
using Unicorn.AccountsApi.Client.Models;
using Unicorn.AccountsApi.Client.Models.Dto;

// ReSharper disable CheckNamespace
namespace LANDETRO.SEP.Core.Licensing
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Turns the licensing server's answers into this service's types and back. A service's code
    /// on the server is its <see cref="ServiceCode"/> name, followed by ".Server" or ".Workstation"
    /// for usage counted by host type.
    /// </summary>
    internal static class Convertors
    {
        /// <summary>
        /// A refused sign-in or authorization gives AuthorizationFailed; any other failure
        /// ContactSupport. The server's message is kept.
        /// </summary>
        internal static ReturnResult ToReturnResult(Result result)
        {
            var ret = new ReturnResult { ErrorMessage = result.Message };
            if (result.IsSuccess)
                ret.Code = ReturnCode.Success;
            else if (result.Code == ResultCode.AuthorizationFailed)
                ret.Code = ReturnCode.AuthorizationFailed;
            else
                ret.Code = ReturnCode.ContactSupport;
            return ret;
        }

        internal static string ToUnicornModificationCode(ServiceCode serviceCode)
        {
            return ToUnicornService(serviceCode, HostType.Unknown);
        }

        internal static string ToUnicornService(ServiceCode serviceCode, HostType hostType)
        {
            return hostType == HostType.Unknown ? serviceCode.ToString() : serviceCode + "." + hostType;
        }

        /// <summary>
        /// The service and host type of a server code; a code without a host type is Unknown. An
        /// unknown code throws.
        /// </summary>
        internal static Tuple<ServiceCode, HostType> ToLicenseService(string code)
        {
            string[] parts = code.Split('.');
            var serviceCode = (ServiceCode)Enum.Parse(typeof(ServiceCode), parts[0]);
            var hostType = parts.Length > 1 ? (HostType)Enum.Parse(typeof(HostType), parts[1]) : HostType.Unknown;
            return Tuple.Create(serviceCode, hostType);
        }

        internal static Service ToCSService(ServiceCode serviceCode)
        {
            switch (serviceCode)
            {
                case ServiceCode.Antivirus:
                    return Service.AntiVirus;
                case ServiceCode.EndPointControl:
                    return Service.EndPointControl;
                default:
                    return Service.PatchManagement;
            }
        }

        /// <summary>
        /// The stored licence of a server licence; the server's time gives the grace period of an
        /// expired one.
        /// </summary>
        internal static LicInfo ToLicInfo(License license, DateTime? serverTime)
        {
            return new LicInfo(false, license.IsTrial, license.IsExpired, license.IsNotForResale,
                ToBillingStatus(license.BillingStatus), license.DeviceCount, license.StartDate, license.EndDate,
                license.BillingStatusTime, serverTime);
        }

        internal static LicenseInfo ToLicenseInfo(ServiceDetails service)
        {
            var lic = service.License;
            return new LicenseInfo(service.Code, lic.IsTrial, lic.IsExpired, lic.IsNotForResale, lic.BillStatus,
                lic.DevicesAllowed, lic.LicenseStartDate, lic.LicenseEndDate, lic.BillingStatusTime, lic.GracePeriod);
        }

        private static BillingStatus ToBillingStatus(RegistrationBillingStatus status)
        {
            switch (status)
            {
                case RegistrationBillingStatus.Paid:
                    return BillingStatus.Paid;
                case RegistrationBillingStatus.NotPaid:
                    return BillingStatus.NotPaid;
                case RegistrationBillingStatus.OnOverage:
                    return BillingStatus.OnOverage;
                default:
                    return BillingStatus.Cancelled;
            }
        }
    }
}
