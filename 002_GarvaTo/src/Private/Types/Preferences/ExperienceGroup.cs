using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Preferences
{
    /// <summary>
    /// Class that represents the experience element of the user preference response
    /// </summary>
    public class ExperienceGroup
    {
        private const string playMeKey = "playme";

        /// <summary>
        /// The play me preference
        /// </summary>
        public string PlayMe { get; set; }

        /// <summary>
        /// Returns null when the "experience" group is absent, so callers must check Experience for
        /// null.
        /// </summary>
        internal static ExperienceGroup ParseJToken(JToken token)
        {
            ExperienceGroup group = null;
            if (token != null)
            {
                group = new ExperienceGroup();

                // Null when the group has no "playme" key.
                group.PlayMe = token.Value<string>(playMeKey);
            }

            return group;
        }
    }
}
