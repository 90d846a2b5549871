using System;
using System.Collections.Generic;
using GarvaTo.Types;

namespace GarvaTo.Private.Types.Inbox
{
    /// <summary>
    /// A message from the user's inbox.<br/>
    /// The type will be one of the following:
    ///    Release, Gig, Gigs or Error.  This will be of Type 'Unknown' when we don't recognise the response.    
    /// <para/>
    /// Use the InboxMessage.Type property with in a switch statement to handle this.<br/>
    /// Here is an example:
    /// <code>
    /// switch (message.Type)
    /// {
    ///     case InboxMessageType.Release:
    ///         var releaseInboxMessage = (ReleaseInboxMessage)message;
    ///         break;
    ///
    ///     case InboxMessageType.Gig:
    ///         var gigInboxMessage = (GigInboxMessage)message;
    ///         break;
    ///
    ///     case InboxMessageType.Gigs:
    ///         var gigsInboxMessage = (GigsInboxMessage)message;
    ///         break;
    /// }
    /// </code>
    /// </summary>
    public class InboxMessage
    {
        /// <summary>
        /// Constructor for an empty InboxMessage object
        /// </summary>
        public InboxMessage() { }

        /// <summary>
        /// Constructor for the InboxMessage object
        /// </summary>
        /// <param name="parent">The parent message</param>
        public InboxMessage(InboxMessage parent)
        {
            // A shallow copy: Thumbnails and Source are shared with the parent, not cloned.
            this.Id = parent.Id;
            this.Date = parent.Date;
            this.Read = parent.Read;
            this.TitleText = parent.TitleText;
            this.BodyText = parent.BodyText;
            this.DeepLink = parent.DeepLink;
            this.WebLink = parent.WebLink;
            this.Thumbnails = parent.Thumbnails;
            this.Source = parent.Source;
        }

        /// <summary>
        /// The ItemType of data returned in the response
        /// </summary>
        public virtual InboxMessageType Type
        {
            get
            {
                // Subclasses override this, and callers switch on it to choose the cast; the base
                // class reports Unknown.
                return InboxMessageType.Unknown;
            }
        }

        /// <summary>
        /// The unique ID of the message
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// The date of the message
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Whether the serviced message has been read
        /// </summary>
        public bool Read { get; set; }

        /// <summary>
        /// The titleText of the message
        /// </summary>
        public string TitleText { get; set; }

        /// <summary>
        /// The body text of the message
        /// </summary>
        public string BodyText { get; set; }

        /// <summary>
        /// The deep link of the message
        /// </summary>
        public Uri DeepLink { get; set; }

        /// <summary>
        /// The web link of the message
        /// </summary>
        public Uri WebLink { get; set; }

        /// <summary>
        /// The thumbnails of the message
        /// </summary>
        public Dictionary<string, Uri> Thumbnails { get; set; }

        /// <summary>
        /// The artist associated with the message.  Will be null if the message doesn't have an artist associated
        /// </summary>
        public MusicItem Source { get; set; }
    }
}
