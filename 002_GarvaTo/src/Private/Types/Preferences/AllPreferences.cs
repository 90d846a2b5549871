/*
 * Parses the user-preferences response into four optional groups found under its "value" object:
 * notifications, taste, languages and experience. Each group parser receives the token for its key
 * and returns null when that token is absent.
 */
using System.Collections.Generic;
using System.Linq;
using GarvaTo.Commands;
using GarvaTo.Internal;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Preferences
{
    /// <summary>
    /// Class that represents all preferences for a user
    /// </summary>
    public class AllPreferences
    {
        /// <summary>
        /// Property names of the groups inside the response's "value" object.
        /// </summary>
        private const string NotificationSettingGroup = "notifications";
        private const string TasteFeatureSettingGroup = "tastefeature";
        private const string LanguagesSettingGroup = "languages";
        private const string ExperienceSettingGroup = "experience";

        /// <summary>
        /// The notifications preferences
        /// </summary>
        public NotificationGroup Notifications { get; set; }

        /// <summary>
        /// The taste preferences
        /// </summary>
        public TasteGroup Taste { get; set; }
        
        /// <summary>
        /// The list of language preferences
        /// </summary>
        public List<string> Languages { get; set; }

        /// <summary>
        /// The experience preferences.
        /// </summary>
        public ExperienceGroup Experience { get; set; }

        internal static AllPreferences ParseJToken(JToken token)
        {
            AllPreferences preferences = new AllPreferences();

            JToken value = token.SelectToken("value");
            // Without "value", every property stays null, including Languages.
            if (value != null)
            {
                JToken notificationsToken = value.SelectToken(NotificationSettingGroup);
                preferences.Notifications = NotificationGroup.ParseJToken(notificationsToken);

                JToken tasteToken = value.SelectToken(TasteFeatureSettingGroup);
                preferences.Taste = TasteGroup.ParseJToken(tasteToken);

                JToken languagesToken = value.SelectToken(LanguagesSettingGroup);
                // A present "value" with no "languages" key gives an empty list instead of null.
                // For example, "languages": ["en","fr"] gives a two-item list, and every other
                // group left out of the response stays null.
                preferences.Languages = languagesToken == null ? new List<string>() :
                    languagesToken.Select(x => x.Value<string>()).ToList();

                JToken experienceToken = value.SelectToken(ExperienceSettingGroup);
                preferences.Experience = ExperienceGroup.ParseJToken(experienceToken);
            }
            
            return preferences;
        }
    }
}
