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

        /// <summary>
        /// Reads "id" and "name". A null token gives null.
        /// </summary>
        internal static MixGroup FromJToken(JToken item, IMusicClientSettings settings)
        {
            if (item == null)
            {
                return null;
            }

            return new MixGroup
            {
                Id = item.Value<string>("id"),
                Name = item.Value<string>("name")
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
