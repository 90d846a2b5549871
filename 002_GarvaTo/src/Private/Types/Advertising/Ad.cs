/*
 * Builds an Ad from one JSON object of an ad response. The type string is parsed into AdType,
 * three string fields become absolute Uris, and the impressiontrackers array becomes a list of
 * Uris. Parsing is lenient, so a missing or malformed value becomes a default instead of causing
 * an exception.
 */
using System;
using System.Collections.Generic;
using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Advertising
{
    public sealed class Ad
    {
        public AdType Type { get; set; }
        public Uri ContentUri { get; set; }
        public Uri ClickThroughUri { get; set; }
        public Uri TrackingUri { get; set; }
        public IList<Uri> ImpressionTrackers { get; set; }

        internal static Ad FromJToken(JToken item, IMusicClientSettings settings)
        {
            // A missing or unrecognised type yields AdType.Unspecified, the default passed here.
            var type = ParseHelper.ParseEnumOrDefault(item.Value<string>("type"), AdType.Unspecified);

            Uri contentUri;
            // The result of TryCreate is ignored: a missing or relative string leaves the Uri null
            // rather than throwing.
            Uri.TryCreate(item.Value<string>("contenturi"), UriKind.Absolute, out contentUri);

            Uri clickThroughUri;
            Uri.TryCreate(item.Value<string>("clickthroughuri"), UriKind.Absolute, out clickThroughUri);

            Uri trackingUri;
            Uri.TryCreate(item.Value<string>("trackinguri"), UriKind.Absolute, out trackingUri);

            // When the array is absent the list is empty, never null.
            var trackersField = item.Value<JArray>("impressiontrackers");
            var impressionTrackers = trackersField != null
                                         ? new ArrayJsonProcessor().ParseList(
                                             trackersField, null, ImpressionTrackerFromJToken)
                                         : new List<Uri>();

            return new Ad { Type = type, ContentUri = contentUri, ClickThroughUri = clickThroughUri, TrackingUri = trackingUri, ImpressionTrackers = impressionTrackers };
        }

        /// <summary>
        /// Converts one tracker string; an unparsable one gives null.
        /// </summary>
        private static Uri ImpressionTrackerFromJToken(JToken item, IMusicClientSettings settings)
        {
            Uri uri;
            Uri.TryCreate(item.Value<string>(), UriKind.Absolute, out uri);

            return uri;
        }
    }
}
