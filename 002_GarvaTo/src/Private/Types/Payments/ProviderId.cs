namespace GarvaTo.Private.Types.Payments
{
    /// <summary>
    /// Defines a Payment provider.
    /// </summary>
    public enum ProviderId
    {
        /// <summary>
        /// Ios is 0, so an unset provider reads as Ios.
        /// </summary>
        Ios,

        /// <summary>
        /// Represents Juno Telecom.
        /// </summary>
        Junotele
    }
}
