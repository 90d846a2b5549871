using System;

namespace GarvaTo.Private.Types.Inbox
{
    /// <summary>
    /// An inbox message about a single gig.
    /// </summary>
    public class GigInboxMessage : InboxMessage
    {
        /// <summary>
        /// Constructor for the GigInboxMessage class
        /// </summary>
        /// <param name="parent">The parent message</param>
        public GigInboxMessage(InboxMessage parent)
            : base(parent)
        {
        }

        /// <summary>
        /// The start time of the gig
        /// </summary>
        public DateTime StartTime { get; internal set; }

        /// <summary>
        /// Whether tickets are possible
        /// </summary>
        public bool HasTickets { get; internal set; }

        /// <summary>
        /// The name of the gig
        /// </summary>
        public string EventName { get; internal set; }

        /// <summary>
        /// The message type
        /// </summary>
        public override InboxMessageType Type { get { return InboxMessageType.Gig; } }
    }
}
