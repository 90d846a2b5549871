using System;
using System.Collections.Generic;
using GarvaTo.Private.Commands;
using GarvaTo.Internal;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Media
{
    /// <summary>
    /// Represents the link between a MusictChainId and it's protected versions
    /// </summary>
    public class MediaLink
    {
        /// <summary>
        /// The MusicChainId 
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The links to the protected versions of the MediaItem. These links can be mapped to a SoundQuality value
        /// </summary>
        public Dictionary<SoundQuality, Uri> LinkUris { get; set; }

        /// <summary>
        /// settings is accepted for the shared parser shape but is not used here.
        /// </summary>
        internal static MediaLink FromJToken(JToken item, IMusicClientSettings settings)
        {
            return new MediaLink
                {
                    Id =
                        item.Value<string>("id"),
                    LinkUris =
                        ParseLinks(item),
                };
        }

        private static Dictionary<SoundQuality, Uri> ParseLinks(JToken item)
        {
            // A missing "links" array makes the foreach below throw.
            var links = item.Value<JArray>("links");

            Dictionary<SoundQuality, Uri> qualityToLink =
                new Dictionary<SoundQuality, Uri>();

            foreach (var link in links)
            {
                var rel = link.Value<string>("rel");

                // Any rel that ends in none of "high", "mid" or "clip" counts as Low.
                SoundQuality quality = SoundQuality.Low;

                if(rel.EndsWith("high"))
                    quality = SoundQuality.High;
                else if(rel.EndsWith("mid"))
                    quality = SoundQuality.Mid;
                else if(rel.EndsWith("clip"))
                    quality = SoundQuality.Clip;

                // Two links of the same quality make Add throw, e.g. two rels ending in "high".
                qualityToLink.Add(quality, ParseUri(link.Value<string>("href")));
            }
            return qualityToLink;
        }

        /// <summary>
        /// Returns null instead of throwing when the href is missing or not an absolute URI.
        /// </summary>
        private static Uri ParseUri(string uriString)
        {
            Uri rtnUri;
            Uri.TryCreate(uriString, UriKind.Absolute, out rtnUri);

            return rtnUri;
        }
    }
}
