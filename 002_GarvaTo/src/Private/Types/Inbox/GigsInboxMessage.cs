namespace GarvaTo.Private.Types.Inbox
{
    /// <summary>
    /// An inbox message about several gigs.
    /// </summary>
    public class GigsInboxMessage : InboxMessage
    {
        /// <summary>
        /// Constructor for the GigsInboxMessage class
        /// </summary>
        /// <param name="parent">The parent message</param>
        public GigsInboxMessage(InboxMessage parent)
            : base(parent)
        {
        }

        /// <summary>
        /// The ItemType of data returned in the response
        /// </summary>
        public override InboxMessageType Type { get { return InboxMessageType.Gigs; } }
    }
}
