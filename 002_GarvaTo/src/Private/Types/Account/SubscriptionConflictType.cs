namespace GarvaTo.Private.Types.Account
{
    /// <summary>
    /// Whenever clients call lib's AcquireSubscriptionAsync() method, the server needs to carry out validation and return relevant response.
    /// Below are possible conflict types:
    /// </summary>
    public enum SubscriptionConflictType
    {
        /// <summary>
        /// Default
        /// </summary>
        None = 0,
        /// <summary>
        /// Valid when customer has already subscribed with current (new) sim card and requested subscription with it.
        /// </summary>
        AlreadySubscribed = 1,
        /// <summary>
        /// Valid when customer is not eligible for subscription.
        /// </summary>
        Ineligible = 2,
        /// <summary>
        /// Valid when sim gives US network (using vodafone or tmobile network), LMP only works in UK, and may be Germany, so this conflict is raised
        /// </summary>
        WrongSubscriptionTerritory = 3
    }
}
