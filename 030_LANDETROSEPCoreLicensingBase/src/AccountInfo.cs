using System;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace LANDETRO.SEP.Core.Licensing.Base
{
    /// <summary>
    /// Enum mapping types of accounts for billing.
    /// </summary>
    public enum AccountPlan
    {
        //
        // Summary:
        //     Managed service provider accounts may have all licenses with a roll-up bill.
        MSP,
        //
        // Summary:
        //     May be for a 30-day evaluation.
        Evaluation,
        //
        // Summary:
        //     Month to month billing (managed provider).
        Monthly,
        //
        // Summary:
        //     Yearly billing (managed provider).
        Yearly,
        Individual,
        SMB,
        Shared
    }

    /// <summary>
    /// Account details returned over the contract. The license array is serialized under the name
    /// "Licenses" from a private field, so the public wrapper can replace null with empty.
    /// </summary>
    [DataContract]
    public class AccountInfo : ReturnResult
    {
        [DataMember]
        public string UserName
        {
            get;
            set;
        }

        /// <summary>
        /// An account in which the tenants have their own account. True by default. Returns true even if the rollup account was full licensed with all the products.
        /// </summary>
        [DataMember]
        public bool TenantsHaveOwnAccount
        {
            get;
            set;
        }

        [DataMember(Name = "Licenses")]
        private LicenseInfo[] licenses = null;

        /// <summary>
        /// The time the licensing infomation retrieval failed to connect with LANDETRO.
        /// </summary>
        [DataMember]
        public DateTime? FailedToConnectWithLANDETRO
        {
            get;
            set;
        }

        /// <summary>
        /// Get an overall account / billing plan.
        /// </summary>
        public AccountPlan Plan
        {
            get
            {
                if (TenantsHaveOwnAccount)
                {
                    // With no licenses the count is 0 and matches the length of 0, so an account
                    // with no licenses reports Evaluation.
                    if (this.Licenses.Count(l => l.IsTrial) == this.Licenses.Length)
                    {
                        return AccountPlan.Evaluation;
                    }
                    else if (this.Licenses.Count(l => l.IsYearly) > 0)
                    {
                        return AccountPlan.Yearly;
                    }
                    else
                    {
                        return AccountPlan.Monthly;
                    }
                }
                else
                {
                    return AccountPlan.MSP;
                }
            }
        }

        /// <summary>
        /// Null to empty wrapper for the underlying licenses member.
        /// </summary>
        public LicenseInfo[] Licenses
        {
            get
            {
                if (licenses == null)
                {
                    // A fresh empty array is returned on each get while the field is null, so
                    // writes into it are not kept.
                    return new LicenseInfo[0];
                }
                return licenses;
            }
            set
            {
                licenses = value;
            }
        }

        /// <summary>
        /// Starts as GeneralFailure, not the base Success, so an instance never filled in from the
        /// server does not read as a successful result.
        /// </summary>
        public AccountInfo()
            : base()
        {
            this.Code = ReturnCode.GeneralFailure;
            this.ErrorMessage = "";
        }

        public override string ToString()
        {
            // Licenses are listed only on success. Failed results print just code and message.
            if (this.Code == ReturnCode.Success)
            {
                StringBuilder bld = new StringBuilder();
                bld.AppendLine(base.ToString() + string.Format(CultureInfo.InvariantCulture, " - Username: {0}, TenantHaveOwnAccount: {1}", this.UserName, this.TenantsHaveOwnAccount));
                this.Licenses.ToList().ForEach(l =>
                {
                    bld.AppendLine("  " + l.ToString());
                });
                return bld.ToString();
            }
            else
            {
                return base.ToString();
            }
        }
    }
}
