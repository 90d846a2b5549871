namespace GarvaTo.Private.Types.Account
{
    // Defines the status of a user's subscription.
    public enum SubscriptionStatus
    {
        /// <summary>
        /// None is 0, so an unset status reads as None.
        /// </summary>
        None,    // The subscription has no status currently.
        Active, // The subscription is active.
        Expired, // The subscription has expired.
        PaymentPending, // The subscription payment is pending.
        PaymentFailed, // The subscription has failed due to payment failure.
        Cancelled, // The subscription has been canceled by the user.
        Terminated, // The subscription has been terminated by the service.
        /// <summary>
        /// Overridden is last at 7; inserting members earlier renumbers everything after.
        /// </summary>
        Overridden, //The subscription is overridden by higher order subscription.
    }
}
