/*
 * Builds a set of thumbnail URIs at five fixed sizes, plus an optional focal point, from a JSON
 * object whose property names start with a size prefix. FromJToken runs ExtractThumb once per
 * size, and Deserialise is the string entry point that parses text and hands the token to
 * FromJToken.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using GarvaTo.Internal;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Types
{
    public sealed class ThumbnailSet
    {
        public Uri Thumb50Uri { get; set; }

        public Uri Thumb100Uri { get; set; }
        
        public Uri Thumb200Uri { get; set; }

        public Uri Thumb320Uri { get; set; }

        public Uri Thumb640Uri { get; set; }

        public ThumbnailFocalPoint FocalPoint { get; set; }

        internal static ThumbnailSet FromJToken(JToken json, IMusicClientSettings settings = null)
        {
            if (json == null)
            {
                return null;
            }

            // The whole token is treated as the object holding the size-keyed properties and the
            // "focalpoint" entry.
            var jThumbs = json.Value<JObject>();

            return new ThumbnailSet
            {
                Thumb50Uri = ExtractThumb(jThumbs, "50x"),
                Thumb100Uri = ExtractThumb(jThumbs, "100x"),
                Thumb200Uri = ExtractThumb(jThumbs, "200x"),
                Thumb320Uri = ExtractThumb(jThumbs, "320x"),
                Thumb640Uri = ExtractThumb(jThumbs, "640x"),
                FocalPoint = ThumbnailFocalPoint.FromJToken(json.Value<JObject>("focalpoint"))
            };
        }

        internal static Uri ExtractThumb(JObject thumbnailsToken, string size)
        {
            Uri thumbnailUri = null;

            if (thumbnailsToken.Properties() != null)
            {
                // Matches by prefix, so "50x" picks a key such as "50x50"; the first matching
                // property wins and no match yields null.
                JProperty thumbProperty = thumbnailsToken.Properties().FirstOrDefault(p => p.Name.StartsWith(size));

                if (thumbProperty != null && thumbProperty.Value != null)
                {
                    string uriString = Regex.Replace((string)thumbProperty.Value, "^https:", "http:", RegexOptions.IgnoreCase);

                    try
                    {
                        // A malformed string is logged and that size is left null instead of
                        // failing the whole set.
                        thumbnailUri = new Uri(uriString, UriKind.RelativeOrAbsolute);
                    }
                    catch (FormatException fex)
                    {
                        DebugLogger.Instance.WriteLog("Thumbnail {0}: {1} could not be used as Uri. {2}", size, uriString, fex);
                    }
                }
            }

            return thumbnailUri;
        }

        public static ThumbnailSet Deserialise(string serialised)
        {
            if (string.IsNullOrEmpty(serialised))
                throw new ArgumentNullException("serialised");

            return FromJToken(JToken.Parse(serialised));
        }
    }
}
