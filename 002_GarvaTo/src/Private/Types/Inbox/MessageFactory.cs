/*
 * Turns one inbox entry from the service's JSON into an InboxMessage or one of its subclasses. The
 * fields every message shares are read first into a plain InboxMessage. The "subject" object then
 * picks the kind of message, and the matching builder copies the shared fields into the subclass
 * through its parent constructor before adding its own. Any exception thrown along the way is
 * turned into an ErrorInboxMessage instead of reaching the caller.
 */
using System;
using System.Collections.Generic;
using GarvaTo.Internal;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Inbox
{
    /// <summary>
    /// Factory for creation of specialized message types.<see cref="InboxMessage"/>
    /// </summary>
    public static class MessageFactory
    {
        /// <summary>
        /// The only thumbnail keys that are read; any other size under "thumbnails" is ignored.
        /// </summary>
        private static readonly string[] ThumbSizes = { "50x50", "100x100", "200x200", "320x320" };

        /// <summary>
        /// The shared fields are parsed before the type is known, so a bad id, date or link fails
        /// every kind of message alike. The ErrorInboxMessage keeps only the exception text and
        /// stack trace, not the fields parsed before the failure.
        /// </summary>
        internal static InboxMessage ParseJToken(JToken token, IMusicClientSettings settings)
        {
            try
            {
                var basicMessage = BuildDefaultMessage(token, settings);

                var type = DetermineType(token);

                switch (type)
                {
                    case InboxMessageType.Gig:
                        return BuildGig(token, basicMessage);
                    case InboxMessageType.Gigs:
                        return BuildGigs(token, basicMessage);
                    case InboxMessageType.Release:
                        return BuildRelease(token, basicMessage, settings);
                    // An unrecognised subject type returns the base message as it is, so its Type
                    // reports Unknown.
                    default:
                        return basicMessage;
                }
            }
            catch (Exception ex)
            {
                return new ErrorInboxMessage(ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// The mapping comes from "subject.type": "event" gives Gig, "events" gives Gigs and
        /// "musiccollection" gives Release. A missing subject or any other string gives Unknown.
        /// </summary>
        private static InboxMessageType DetermineType(JToken token)
        {
            var subject = token.SelectToken("subject");

            if (subject != null)
            {
                var typeString = subject.Value<string>("type");
                switch (typeString)
                {
                    case "event":
                        return InboxMessageType.Gig;
                    case "events":
                        return InboxMessageType.Gigs;
                    case "musiccollection":
                        return InboxMessageType.Release;
                }
            }
            return InboxMessageType.Unknown;
        }

        private static InboxMessage BuildGigs(JToken token, InboxMessage message)
        {
            // Nothing beyond the shared fields is read for a multi-gig message.
            return new GigsInboxMessage(message);
        }

        private static InboxMessage BuildGig(JToken token, InboxMessage message)
        {
            // DetermineType only returns Gig when "subject" exists, so the gig fields here are
            // read from that same object.
            var subject = token.SelectToken("subject");

            return new GigInboxMessage(message)
            {
                StartTime = subject.Value<DateTime>("starttime"),
                HasTickets = subject.Value<bool>("hastickets"),
                EventName = subject.Value<string>("name"),
            };
        }

        private static InboxMessage BuildRelease(JToken token, InboxMessage basicMessage, IMusicClientSettings settings)
        {
            var subject = token.Value<JToken>("subject");

            return new ReleaseInboxMessage(basicMessage)
            {
                Release = Product.FromJToken(subject, settings)
            };
        }

        private static InboxMessage BuildDefaultMessage(JToken token, IMusicClientSettings settings)
        {
            // "message" is optional: when it is absent, the title and body become empty strings
            // instead of null.
            var message = token.Value<JToken>("message");

            var response = new InboxMessage
            {
                Id = new Guid(token.Value<String>("id")),
                Date = token.Value<DateTime>("datetime"),
                Read = token.Value<bool>("read"),
                TitleText = message == null ? string.Empty : message.Value<String>("title"),
                BodyText = message == null ? string.Empty : message.Value<String>("body"),
            };

            // The "source" object is only looked up when "message" is present.
            var sourceToken = message == null
                ? null
                : token.Value<JToken>("source");

            var messageSourceType = sourceToken == null
                ? string.Empty
                : sourceToken.Value<string>("type");

            // Only a "musicartist" source is parsed into an Artist. Any other source type leaves
            // Source null.
            if (messageSourceType == "musicartist")
            {
                response.Source = Artist.FromJToken(sourceToken, settings);
            }

            ParseLinks(token, response);

            // Always assigns a dictionary, which is empty when there are no thumbnails.
            response.Thumbnails = ParseThumbnails(token);

            return response;
        }

        private static Dictionary<string, Uri> ParseThumbnails(JToken token)
        {
            var response = new Dictionary<string, Uri>();

            var thumbs = token.Value<JToken>("thumbnails");
            if (thumbs != null)
            {
                foreach (var thumbSize in ThumbSizes)
                {
                    // A size missing from the JSON is skipped. A value that is not a valid URI
                    // makes the Uri constructor throw, so the whole entry becomes an
                    // ErrorInboxMessage.
                    if (thumbs.Value<string>(thumbSize) != null)
                    {
                        response.Add(thumbSize, new Uri(thumbs.Value<string>(thumbSize)));
                    }
                }
            }

            return response;
        }

        private static void ParseLinks(JToken token, InboxMessage response)
        {
            var links = token.Value<JArray>("links");
            if (links != null)
            {
                // Every href must parse as a URI, even for links whose rel is ignored. If two
                // links share a rel, the later one wins.
                foreach (var link in links)
                {
                    var linkHref = new Uri(link.Value<string>("href"));

                    var rel = link.Value<string>("rel");
                    if (rel == "http://links.service.example/rel/app")
                    {
                        response.DeepLink = linkHref;
                    }
                    else if (rel == "http://links.service.example/rel/web")
                    {
                        response.WebLink = linkHref;
                    }
                }
            }
        }
    }
}
