namespace GarvaTo.Private.Types.Account
{
    // Defines the reason a subscription payment failed.
    public enum SubscriptionPaymentFailure
    {
        /// <summary>
        /// None is 0, the default, so an unset field means no failure.
        /// </summary>
        None,
        PaymentInstrumentExpired,
        NosuitablePaymentInstrument,
        PaymentAuthorizationFailed
    }
}
