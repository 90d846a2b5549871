using System;
using GarvaTo.Internal;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Types
{
    /// <summary>
    /// A group of mixes, such as the mixes of one genre.
    /// </summary>
    public class MixGroup
    {
        /// <summary>
        /// The group id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The group name.
        /// </summary>
        public string Name { get; set; }

        public Uri Thumb50Uri { get; set; }

        public Uri Thumb100Uri { get; set; }

        public Uri Thumb200Uri { get; set; }

        public Uri Thumb320Uri { get; set; }

        /// <summary>
        /// Reads "id", "name" and "thumbnails". A null token gives null.
        /// </summary>
        internal static MixGroup FromJToken(JToken item, IMusicClientSettings settings)
        {
            if (item == null)
            {
                return null;
            }

            Uri thumb50, thumb100, thumb200, thumb320;
            MusicItem.ExtractThumbs(item["thumbnails"], out thumb50, out thumb100, out thumb200, out thumb320);

            return new MixGroup
            {
                Id = item.Value<string>("id"),
                Name = item.Value<string>("name"),
                Thumb50Uri = thumb50,
                Thumb100Uri = thumb100,
                Thumb200Uri = thumb200,
                Thumb320Uri = thumb320
            };
        }

        /// <summary>
        /// Reads the same keys as FromJToken.
        /// </summary>
        internal static MixGroup FromJTokenPrivate(JToken item, IMusicClientSettings settings = null)
        {
            return FromJToken(item, settings);
        }
    }
}
