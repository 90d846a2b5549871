using System;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Gamification
{
    /// <summary>
    /// Represents a badge. Badges are attained by participating in gamification.
    /// </summary>
    public interface IBadge
    {
        #region Properties

        /// <summary>
        /// Gets the badge id. This formatted in the form [id]_[level] 
        /// where [id] is a numeric, and [level] is silver, gold or platinum.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets the name of the badge.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the description of the badge.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the level of the badge. This is used to show badge precedence 
        /// e.g. in the above list if you obtained a silver badge then gold, the
        /// silver badge should be removed from the list and replaced with a gold badge.
        /// </summary>
        BadgeLevel Level { get; }

        /// <summary>
        /// Gets a value indicating whether the badge has been obtained.
        /// </summary>
        bool Obtained { get; }

        /// <summary>
        /// Gets a value from 0-1 indicating the progress of obtaining this badge.
        /// If <see cref="Obtained"/> is true this will return 1.
        /// </summary>
        float Progress { get; }

        /// <summary>
        /// Gets the thumbnail for the badge.
        /// </summary>
        Uri Thumbnail { get; }

        /// <summary>
        /// Gets the achievement id. This is a non-user-specific value that allows clients to map 
        /// between achievement types for different locales.
        /// </summary>
        int AchievementId { get; }

        /// <summary>
        /// Gets the deep link URI for the badge. This allows the badge to be displayed
        /// anywhere in the client, whether or not the badge information has been retrieved.
        /// </summary>
        /// <example>
        /// se.xb.mixer:Badges?AchievementId=31
        /// </example>
        string DeepLink { get; }

        /// <summary>
        /// Gets the group that the badge belongs to.
        /// </summary>
        int Group { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the badge's JObject representation.
        /// </summary>
        /// <returns>The JObject representation of the badge.</returns>
        JObject ToJObject();

        #endregion
    }
}
