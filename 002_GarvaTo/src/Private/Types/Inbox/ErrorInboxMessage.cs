namespace GarvaTo.Private.Types.Inbox
{
    /// <summary>
    /// An inbox message returned when a message from the service could not be parsed.
    /// </summary>
    public class ErrorInboxMessage : InboxMessage
    {
        /// <summary>
        /// Constructor for the ErrorInboxMessage object
        /// </summary>
        /// <param name="message">The error message</param>
        /// <param name="stackTrace">The stack trace</param>
        public ErrorInboxMessage(string message, string stackTrace)
        {
            // Stands in for a message that failed to parse, so one bad message does not stop the
            // rest; the common fields keep their defaults.
            this.ErrorMessage = message;
            this.StackTrace = stackTrace;
        }

        /// <summary>
        /// The error message
        /// </summary>
        public string ErrorMessage { get; internal set; }

        /// <summary>
        /// The stack trace
        /// </summary>
        public string StackTrace { get; internal set; }

        /// <summary>
        /// The ItemType of data returned in the response
        /// </summary>
        public override InboxMessageType Type { get { return InboxMessageType.Error; } }
    }
}
