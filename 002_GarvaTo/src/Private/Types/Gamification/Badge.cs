/*
 * Holds one badge's fields and converts them to and from JSON using the key constants below.
 * FromJToken builds a badge from a service token, and ToJObject writes the same keys back, so an
 * object produced by ToJObject can be parsed again by FromJToken. ToJObject always writes level,
 * obtained, progress, group and achievement id, while the thumbnail and string fields appear only
 * when they are set.
 */
using System;
using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Gamification
{
    /// <summary>
    /// Represents a single badge
    /// </summary>
    public sealed class Badge : IBadge
    {
        /// <summary>
        /// Each key is shared by ToJObject and FromJToken, so renaming one changes both the written
        /// and the read JSON.
        /// </summary>
        private const string ThumbnailKey = "thumbnail";
        private const string LevelKey = "level";
        private const string IdKey = "id";
        private const string NameKey = "name";
        private const string DescriptionKey = "description";
        private const string ObtainedKey = "obtained";
        private const string ProgressKey = "progress";
        private const string GroupKey = "group";
        private const string DeeplinkKey = "deeplink";
        private const string AchievementIdKey = "achievementid";

        /// <inheritdoc/>
        public string Id { get; set; }

        /// <inheritdoc/>
        public string Name { get; set; }

        /// <inheritdoc/>
        public string Description { get; set; }

        /// <inheritdoc/>
        public BadgeLevel Level { get; set; }

        /// <inheritdoc/>
        public bool Obtained { get; set; }

        /// <inheritdoc/>
        public float Progress { get; set; }

        /// <inheritdoc/>
        public int Total { get; set; }

        /// <inheritdoc/>
        public Uri Thumbnail { get; set; }

        /// <inheritdoc/>
        public int AchievementId { get; set; }

        /// <inheritdoc/>
        public string DeepLink { get; set; }

        /// <inheritdoc/>
        public int Group { get; set; }

        /// <summary>
        /// Gets a JObject representation of this badge
        /// </summary>
        /// <returns>A JOject containing the key/value pairs representing the badge</returns>
        public JObject ToJObject()
        {
            var obj = new JObject();

            // Level is stored by name, e.g. an Unknown level becomes the string "Unknown", which
            // FromJToken parses back into the enum.
            obj[LevelKey] = Level.ToString();
            obj[ObtainedKey] = Obtained;
            obj[ProgressKey] = Progress;
            obj[GroupKey] = Group;
            obj[AchievementIdKey] = AchievementId;

            if (this.Thumbnail != null)
            {
                obj[ThumbnailKey] = this.Thumbnail;
            }

            // Null and empty strings are both left out, so FromJToken reads them back as null.
            if (!string.IsNullOrEmpty(this.Id))
            {
                obj[IdKey] = this.Id;
            }

            if (!string.IsNullOrEmpty(this.Name))
            {
                obj[NameKey] = this.Name;
            }

            if (!string.IsNullOrEmpty(this.Description))
            {
                obj[DescriptionKey] = this.Description;
            }

            if (!string.IsNullOrEmpty(this.DeepLink))
            {
                obj[DeeplinkKey] = this.DeepLink;
            }

            return obj;
        }

        internal static IBadge FromJToken(JToken item, IMusicClientSettings settings)
        {
            Uri thumbnail;
            // A missing, null or relative thumbnail string makes TryCreate fail and leaves
            // thumbnail null; only absolute URIs are kept.
            Uri.TryCreate(item.Value<string>(ThumbnailKey), UriKind.Absolute, out thumbnail);

            var badgeLevel = BadgeLevel.Unknown;
            var badgeLevelToken = item[LevelKey];
            if (badgeLevelToken != null)
            {
                // The token's text is parsed by name, with Unknown passed as the fallback value;
                // an absent level key skips the parse and the level stays Unknown.
                badgeLevel = ParseHelper.ParseEnumOrDefault(badgeLevelToken.ToString(), BadgeLevel.Unknown);
            }

            // Value<T> on a missing key yields null for the string fields and 0 or false for the
            // numeric and bool fields, so a sparse token still produces a badge.
            var result = new Badge
                         {
                             Id = item.Value<string>(IdKey),
                             Name = item.Value<string>(NameKey),
                             Description = item.Value<string>(DescriptionKey),
                             Obtained = item.Value<bool>(ObtainedKey),
                             Level = badgeLevel,
                             Progress = item.Value<float>(ProgressKey),
                             Thumbnail = thumbnail,
                             Group = item.Value<int>(GroupKey),
                             DeepLink = item.Value<string>(DeeplinkKey),
                             AchievementId = item.Value<int>(AchievementIdKey)
                         };

            return result;
        }
    }
}
