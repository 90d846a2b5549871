namespace GarvaTo.Private.Types.Inbox
{
    /// <summary>
    /// Defines the types of an Inbox message.
    /// </summary>
    public enum InboxMessageType
    {
        /// <summary>
        /// Release is 0 and the default; Unknown sits at 2, not 0.
        /// </summary>
        Release,
        Gig,
        Unknown,
        Gigs,
        Error
    }
}
