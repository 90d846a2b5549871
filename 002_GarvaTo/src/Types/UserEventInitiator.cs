namespace GarvaTo.Types
{
    /// <summary>
    /// Defines the "thing" that is responsible for initiating the event - human or machine
    /// </summary>
    public enum UserEventInitiator
    {
        /// <summary>
        /// Don't know who started this event...
        /// </summary>
        Unknown,

        /// <summary>
        /// Event was started by the user
        /// </summary>
        User,

        /// <summary>
        /// Event was started automatically by the client (SDK)
        /// </summary>
        Client
    }
}
