using GarvaTo.Types;

namespace GarvaTo.Private.Types.Inbox
{
    /// <summary>
    /// An inbox message about a release.<br/>
    /// The release itself is available through the <see cref="Release"/> property.
    /// </summary>
    public class ReleaseInboxMessage : InboxMessage
    {
        /// <summary>
        /// Constructor for the ReleaseInboxMessage class
        /// </summary>
        /// <param name="parent">The parent message</param>
        public ReleaseInboxMessage(InboxMessage parent) : base(parent) { }

        /// <summary>
        /// The ItemType of data returned in the response
        /// </summary>
        public override InboxMessageType Type
        {
            // Callers switch on this value before casting to ReleaseInboxMessage.
            get { return InboxMessageType.Release; }
        }

        /// <summary>
        /// The Release returned by the inbox message
        /// </summary>
        public Product Release { get; internal set; }
    }
}
