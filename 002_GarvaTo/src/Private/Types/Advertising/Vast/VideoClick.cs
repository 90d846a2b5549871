/*
 * Reads click entries, each an id and an optional absolute URL taken from "value".
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace GarvaTo.Private.Types.Advertising.Vast
{
    public class VideoClick
    {
        public string Id { get; private set; }
        public Uri Url { get; private set; }

        public static VideoClick[] FromJArray(JArray videoClicks)
        {
            // A null array gives an empty array, and a null element becomes a null entry.
            if (videoClicks != null)
            {
                return videoClicks.Select(FromJToken).ToArray();
            }

            return new VideoClick[0];
        }

        public static VideoClick FromJToken(JToken videoClick)
        {
            // A missing "value" leaves Url null; a present one must be an absolute URI.
            if (videoClick == null)
            {
                return null;
            }

            var url = videoClick.Value<string>("value");

            return new VideoClick
            {
                Id = videoClick.Value<string>("id"),
                Url = url != null ? new Uri(url, UriKind.Absolute) : null
            };
        }
    }
}
