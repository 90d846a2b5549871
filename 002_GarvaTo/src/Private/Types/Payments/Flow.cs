namespace GarvaTo.Private.Types.Payments
{
    /// <summary>
    /// Defines the payment flow.
    /// </summary>
    public enum Flow
    {
        /// <summary>
        /// The transaction details are based on the payment flow that is initated on the Web URL
        /// </summary>
        Web,

        /// <summary>
        /// Client is 1; Web (0) is the default when unset.
        /// </summary>
        Client,

        /// <summary>
        /// No flow was chosen.
        /// </summary>
        None
    }
}
