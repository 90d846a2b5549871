/*
 * Reads a linear creative's media files, tracking events and click URLs from a JSON token.
 */
using Newtonsoft.Json.Linq;
using System;

namespace GarvaTo.Private.Types.Advertising.Vast
{
    public class Linear
    {
        /// <summary>
        /// Lets code build a Linear holding only tracking events; the other properties stay at
        /// their defaults.
        /// </summary>
        internal Linear(TrackingEvent[] trackingEvents)
        {
            TrackingEvents = trackingEvents;
        }

        private Linear(){ }

        public TimeSpan Duration { get; private set; }
        public MediaFile[] MediaFiles { get; private set; }
        public TrackingEvent[] TrackingEvents { get; private set; }
        public VideoClicks VideoClicks { get; private set; }

        public static Linear FromJToken(JToken linear)
        {
            if (linear == null)
            {
                return null;
            }

            // Missing arrays become empty arrays, while a missing "videoclicks" object leaves
            // VideoClicks null.
            return new Linear
            {
                MediaFiles = MediaFile.FromJArray(linear.Value<JArray>("mediafiles")),
                TrackingEvents = TrackingEvent.FromJArray(linear.Value<JArray>("trackingevents")),
                VideoClicks = VideoClicks.FromJToken(linear.Value<JToken>("videoclicks")),
            };
        }
    }
}
