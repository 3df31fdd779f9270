/*
 * Extends ReturnResult with a purchase URL; a cart can be built from an existing result by copying
 * its code and message, and ToString prints both along with the URL.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.Licensing.Base
{
    [DataContract]
    public class ShoppingCart : ReturnResult
    {
        [DataMember]
        public Uri PurchaseUrl
        {
            get; set;
        }

        public ShoppingCart(ReturnResult ret)
            : this()
        {
            // A null ret keeps the base defaults, Success with an empty message.
            if (ret != null)
            {
                this.Code = ret.Code;
                this.ErrorMessage = ret.ErrorMessage;
            }
        }

        public ShoppingCart()
        {
        }

        public override string ToString()
        {
            return base.ToString() + string.Format(CultureInfo.InvariantCulture, " - {0}", this.PurchaseUrl);
        }
    }
}
