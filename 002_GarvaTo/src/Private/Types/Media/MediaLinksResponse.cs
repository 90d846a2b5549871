using System.Collections.Generic;
using System.Linq;
using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Media
{
    /// <summary>
    /// Represents the response from the server to a media links request.
    /// </summary>
    public sealed class MediaLinksResponse
    {
        /// <summary>
        /// The list of links
        /// </summary>
        public IList<MediaLink> Links { get; set; }

        /// <summary>
        /// A missing "items" array throws; an empty one gives an empty Links list.
        /// </summary>
        internal static MediaLinksResponse FromJToken(JToken item, IMusicClientSettings settings)
        {
            return new MediaLinksResponse
            {
                Links = item.Value<JArray>("items").Select(a => MediaLink.FromJToken(a, settings)).ToList()
            };
        }
    }
}
