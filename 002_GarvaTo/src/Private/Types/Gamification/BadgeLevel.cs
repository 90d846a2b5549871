using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Gamification
{
    /// <summary>
    /// The level of an <see cref="IBadge"/>.
    /// </summary>
    public enum BadgeLevel
    {
        /// <summary>
        /// The level of the badge is unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// A silver badge.
        /// </summary>
        Silver,

        /// <summary>
        /// A gold badge.
        /// </summary>
        Gold,

        /// <summary>
        /// A platinum badge.
        /// </summary>
        Platinum
    }
}
