using GarvaTo.Commands;
using GarvaTo.Internal;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Preferences
{
    /// <summary>
    /// Class that represents the notification element of the user preference response
    /// </summary>
    public class NotificationGroup
    {
        private const string AllSettingsKey = "all";

        /// <summary>
        /// The all setting preference.
        /// </summary>
        public bool All { get; set; }

        /// <summary>
        /// Returns null when the group is absent, so a missing group and All being false read
        /// differently.
        /// </summary>
        internal static NotificationGroup ParseJToken(JToken token)
        {
            NotificationGroup group = null;
            if(token != null)
            {
                group = new NotificationGroup();
                // Value<bool> gives false when the key is missing.
                group.All = token.Value<bool>(AllSettingsKey);
            }

            return group;
        }
    }
}
