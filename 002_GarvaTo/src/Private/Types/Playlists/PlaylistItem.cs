using GarvaTo.Internal;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Playlists
{
    /// <summary>
    /// A music item in a playlist
    /// </summary>
    public sealed class PlaylistItem
    {
        const string VisibleKey = "visible";

        /// <summary>
        /// The item.
        /// </summary>
        public Product Item { get; set; }

        /// <summary>
        /// Whether or not the item is visible.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// The same token feeds both the product parse and the "visible" flag; a missing flag reads
        /// as false.
        /// </summary>
        internal static PlaylistItem FromJToken(JToken item, IMusicClientSettings settings)
        {
            return new PlaylistItem
            {
                Item = Product.FromJToken(item, settings),
                Visible = item.Value<bool>(VisibleKey)
            };
        }
    }
}
