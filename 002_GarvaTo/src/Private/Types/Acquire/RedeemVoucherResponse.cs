/*
 * Carries a voucher redemption result; Subscription is excluded from data-contract serialization,
 * so only Result is written or read.
 */
using GarvaTo.Private.Types.Account;
using System.Runtime.Serialization;

namespace GarvaTo.Private.Types.Acquire
{
    [DataContract]
    public class RedeemVoucherResponse
    {
        [IgnoreDataMember()]
        public Subscription Subscription { get; set; }

        [DataMember]
        public RedeemVoucherResult Result { get; set; }
    }
}
