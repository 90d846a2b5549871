/*
 * Parses tracking event tokens, mapping each event name to a TrackingEventType through
 * CreateTrackingEventTypeFromString and its "value" to an absolute URL.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace GarvaTo.Private.Types.Advertising.Vast
{
    public class TrackingEvent
    {
        public TrackingEventType Event { get; private set; }
        public Uri Url { get; private set; }

        public static TrackingEvent[] FromJArray(JArray trackingEvents)
        {
            // A null array gives an empty array; since FromJToken throws on an unknown event name,
            // one bad element stops the whole array from parsing.
            if (trackingEvents != null)
            {
                return trackingEvents.Select(FromJToken).ToArray();
            }

            return new TrackingEvent[0];
        }

        public static TrackingEvent FromJToken(JToken trackingEvent)
        {
            // A null token gives null. The "value" text goes straight to the Uri constructor as an
            // absolute URI.
            if (trackingEvent != null)
            {
                return new TrackingEvent
                {
                    Event = CreateTrackingEventTypeFromString(trackingEvent.Value<string>("event")),
                    Url = new Uri(trackingEvent.Value<string>("value"), UriKind.Absolute)
                };
            }

            return null;
        }

        private static TrackingEventType CreateTrackingEventTypeFromString(string eventType)
        {
            // Matching is exact and case-sensitive, so "Start" or "firstquartile" fall to the
            // default branch; camel-cased names such as "creativeView" and "acceptInvitation" must
            // keep their casing.
            switch (eventType)
            {
                case "creativeView":
                    return TrackingEventType.CreativeView;

                case "start":
                    return TrackingEventType.Start;

                case "midpoint":
                    return TrackingEventType.Midpoint;

                case "firstQuartile":
                    return TrackingEventType.FirstQuartile;

                case "thirdQuartile":
                    return TrackingEventType.ThirdQuartile;

                case "complete":
                    return TrackingEventType.Complete;

                case "mute":
                    return TrackingEventType.Mute;

                case "unmute":
                    return TrackingEventType.Unmute;

                case "pause":
                    return TrackingEventType.Pause;

                case "rewind":
                    return TrackingEventType.Rewind;

                case "resume":
                    return TrackingEventType.Resume;

                case "fullscreen":
                    return TrackingEventType.Fullscreen;

                case "expand":
                    return TrackingEventType.Expand;

                case "collapse":
                    return TrackingEventType.Collapse;

                case "acceptInvitation":
                    return TrackingEventType.AcceptInvitation;

                case "close":
                    return TrackingEventType.Close;

                default:
                    // Any unlisted name, including null from a missing "event" key, throws
                    // IndexOutOfRangeException.
                    throw new IndexOutOfRangeException("Trying to parse invalid tracking event type");
            }
        }
    }
}
