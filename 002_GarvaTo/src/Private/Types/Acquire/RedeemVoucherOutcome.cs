/*
 * Holds a single outcome, Subscription, whose underlying value is zero.
 */
namespace GarvaTo.Private.Types.Acquire
{
    public enum RedeemVoucherOutcome
    {
        Subscription
    }
}
