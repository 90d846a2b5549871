namespace GarvaTo.Private.Types.Account
{
    // Defines the type of a user's subscription.
    public enum SubscriptionType
    {
        /// <summary>
        /// Unknown is 0 and so the default for an unset value.
        /// </summary>
        Unknown,
        PremiumTier, // A subscription for premium tier
        MidTier, // A subscription for mid tier
        Credit //A subscription that is purchased to give a user via a voucher or a giftcard.
    }
}
