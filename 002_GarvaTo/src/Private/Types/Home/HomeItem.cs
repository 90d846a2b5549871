using System;
using System.Globalization;
using System.Linq;
using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using GarvaTo.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Home
{
    /// <summary>
    /// Represents an item within the homescreen.
    /// </summary>
    public class HomeItem
    {
        /// <summary>
        /// Gets or sets the item type.
        /// </summary>
        public HomeItemType ItemType { get; set; }

        /// <summary>
        /// Gets or sets the id of the item; can be used to follow links to other endpoints for more detail
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the name of the item
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets whether or not the item is a header
        /// </summary>
        public bool IsHeader { get; set; }

        /// <summary>
        /// Gets or sets any associated date and time with this homescreen segment
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Gets or sets the tags that are associated with this homescreen item
        /// </summary>
        public HomeItemTag Tag { get; set; }

        /// <summary>
        /// Represents the mix on the homescreen, for a HomeItem of type CuratedMix.
        /// </summary>
        public Mix Mix { get; set; }

        /// <summary>
        /// Artist images, for a HomeItem of type LikedArtists.
        /// </summary>
        public ThumbnailSet ThumbnailSet { get; set; }

        /// <summary>
        /// Total number of artists, for a HomeItem of type LikedArtists.
        /// </summary>
        public int LikedArtistCount { get; set; }

        /// <summary>
        /// Collection of featured artist images.
        /// </summary>
        public Artist[] FeaturedArtists { get; set; }

        /// <summary>
        /// The source of the entitlements for this item
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Parses one homescreen entry, returning null for any entry that cannot be used, so
        /// callers can drop it without aborting the whole list.
        /// </summary>
        internal static HomeItem FromJToken(JToken json, IMusicClientSettings settings = null)
        {
            try
            {
                // Fields that may be absent are read first; a missing key leaves null, zero or
                // false rather than failing.
                var item = new HomeItem
                {
                    // blank optional fields
                    Name = json.Value<string>("name"),
                    ThumbnailSet = ThumbnailSet.FromJToken(json.Value<JObject>("thumbnails")),
                    LikedArtistCount = json.Value<int>("likedartistcount"),
                    IsHeader = json.Value<bool>("header"),
                    Source = json.Value<string>("source"),
                };
                var itemType = json.Value<string>("type");

                // The type and common fields must parse before the subtype switch, because the
                // switch reads item.ItemType set there.
                if (!ParseCommonFields(json, itemType, settings, ref item))
                {
                    // critical failure - skip item
                    return null;
                }

                // parse any fields common to the item subtype
                switch (item.ItemType)
                {
                    // Only mix-like types are kept; every other recognised type still falls to the
                    // default branch and is dropped.
                    case HomeItemType.MyMix:
                    case HomeItemType.CuratedMix:
                    case HomeItemType.ArtistMix:
                        if (!ParseMixItem(json, settings, ref item))
                        {
                            return null;
                        }
                        break;
                    default:
                        DebugLogger.Instance.WriteLog("[HomeItem] Unsupported homescreen item type '{0}' skipped", itemType);
                        return null;
                }

                return item;
            }
            catch (Exception ex)
            {
                // Any exception in parsing, including from nested parsers, is logged with the raw
                // JSON and turns into a skipped item.
                DebugLogger.Instance.WriteLog("[HomeItem] Exception when parsing homescreen item '{0}': {1}", json.ToString(Formatting.None), ex.ToString());
                return null;
            }
        }

        private static bool ParseCommonFields(JToken json, string itemType, IMusicClientSettings settings, ref HomeItem item)
        {
            HomeItemType parsedHomeItemType;
            // Case-insensitive match, so "curatedmix" and "CuratedMix" both map to the same value;
            // an unknown name fails the whole item.
            if (!Enum.TryParse(itemType, true, out parsedHomeItemType))
            {
                DebugLogger.Instance.WriteLog("[HomeItem] Item of type '{0}' not recognised", itemType);
                return false;
            }

            item.Id = json.Value<string>("id");
            item.ItemType = parsedHomeItemType;
            item.Tag = HomeItemTag.FromJToken(json.Value<JToken>("tag"), settings);

            // On a missing or unparsable timestamp this stays DateTime.MinValue.
            DateTime timestamp = DateTime.MinValue;
            DateTime.TryParse(json.Value<string>("timestamp"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out timestamp);
            // AdjustToUniversal already yields UTC; ToUniversalTime keeps the stored value in UTC
            // either way.
            item.Timestamp = timestamp.ToUniversalTime();

            return true;
        }

        private static bool ParseMixItem(JToken json, IMusicClientSettings settings, ref HomeItem item)
        {
            // A mix cannot be built without its seed parameters, so their absence rejects the
            // item.
            JToken paramsToken = json["parameters"];
            if (paramsToken == null)
            {
                DebugLogger.Instance.WriteLog("[HomeItem] Item of type '{0}' missing mandatory element 'parameters'", item.ItemType);
                return false;
            }

            // The parameters token is re-serialised to text because SeedCollection.Parse takes a
            // string.
            SeedCollection seedCollection = SeedCollection.Parse(paramsToken.ToString());
            seedCollection.ParameterHash = json.Value<string>("paramhash");
            item.Mix = new Mix
            {
                Name = item.Name,
                Seeds = seedCollection,
                IsPreReleaseContent = json.Value<bool>("prerelease"),
            };

            // Thumbnails are copied onto the mix only when the entry carried a "thumbnails"
            // object.
            if (item.ThumbnailSet != null)
            {
                item.Mix.Thumb50Uri = item.ThumbnailSet.Thumb50Uri;
                item.Mix.Thumb100Uri = item.ThumbnailSet.Thumb100Uri;
                item.Mix.Thumb200Uri = item.ThumbnailSet.Thumb200Uri;
                item.Mix.Thumb320Uri = item.ThumbnailSet.Thumb320Uri;
                item.Mix.Thumb640Uri = item.ThumbnailSet.Thumb640Uri;
                item.Mix.ThumbnailFocalPoint = item.ThumbnailSet.FocalPoint;
            }

            JArray featuredArtists = json.Value<JArray>("featuredartists");
            if (featuredArtists != null)
            {
                item.FeaturedArtists = featuredArtists
                    .Select(artist => Artist.FromJTokenPrivate(artist, settings))
                    .ToArray();

                // The same array is also exposed as a list on the mix.
                if (item.FeaturedArtists != null)
                {
                    // also place them into Mix for convenience
                    item.Mix.FeaturedArtists = item.FeaturedArtists.ToList();
                }
            }

            // A missing score reads as zero.
            item.Mix.LikeScore = json.Value<int>("likescore");
            item.Mix.PlayScore = json.Value<int>("playscore");

            return true;
        }
    }
}
