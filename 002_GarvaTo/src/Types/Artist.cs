using GarvaTo.Internal;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Types
{
    /// <summary>
    /// A music artist ("musicartist").
    /// </summary>
    public class Artist : MusicItem
    {
        /// <summary>
        /// Reads "id" and "name". A null token gives null.
        /// </summary>
        internal static Artist FromJToken(JToken item, IMusicClientSettings settings)
        {
            if (item == null)
            {
                return null;
            }

            Artist artist = new Artist();
            artist.ReadCommonFields(item);
            return artist;
        }

        /// <summary>
        /// Reads the same keys as FromJToken.
        /// </summary>
        internal static Artist FromJTokenPrivate(JToken item, IMusicClientSettings settings = null)
        {
            return FromJToken(item, settings);
        }

        /// <summary>
        /// Reads a gig performer, which has only "id" and "name". A null token gives null.
        /// </summary>
        internal static Artist FromJTokenPerformer(JToken item, IMusicClientSettings settings)
        {
            if (item == null)
            {
                return null;
            }

            return new Artist
            {
                Id = item.Value<string>("id"),
                Name = item.Value<string>("name")
            };
        }

        /// <summary>
        /// Writes the keys that FromJToken reads, with "type" "musicartist".
        /// </summary>
        internal JToken ToJToken()
        {
            return this.WriteCommonFields("musicartist");
        }
    }
}
