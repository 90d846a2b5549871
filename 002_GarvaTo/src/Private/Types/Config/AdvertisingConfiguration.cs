/*
 * Reads one named advertising section, such as banner or overlay, from a JSON object into refresh
 * and dismiss periods and a list of trigger types.
 */
using System.Collections.Generic;
using System.Linq;
using GarvaTo.Private.Types.Advertising;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Config
{
    public class AdvertisingConfiguration
    {
        public List<AdTriggerType> Triggers { get; set; }

        public int RefreshPeriod { get; set; }

        public int AutoDismissPeriod { get; set; }

        /// <summary>
        /// Never read from JSON; FromJToken always sets it to 5000.
        /// </summary>
        public int AdvertPresentationDelay { get; set; }

        /// <summary>
        /// Expects jsonField to hold an array. Null or empty entries are skipped, and each
        /// remaining name is parsed with PlayMix passed as the default value.
        /// </summary>
        static List<AdTriggerType> ParseArray(JToken item, string jsonField)
        {
            var triggerTypes = new List<AdTriggerType>();

            var json = item.Value<JArray>(jsonField);
            var stringTriggers =  json.Select(field => field.Value<string>()).Where(triggerAsString => !string.IsNullOrEmpty(triggerAsString));

            foreach (var trigger in stringTriggers)
            {
                var type = GarvaTo.Internal.Parsing.ParseHelper.ParseEnumOrDefault<AdTriggerType>(trigger, AdTriggerType.PlayMix);
                triggerTypes.Add(type);
            }

            return triggerTypes;
        }

        public static AdvertisingConfiguration FromJToken(string advertisingType, JToken item)
        {
            AdvertisingConfiguration config = null;
            // Returns null when the section is missing; missing period fields read as 0.
            var advertisingConfig = item[advertisingType];
            if (advertisingConfig != null)
            {
                config = new AdvertisingConfiguration
                {
                    RefreshPeriod = advertisingConfig.Value<int>("refreshperiod"),
                    AutoDismissPeriod = advertisingConfig.Value<int>("autodismissperiod"),
                    AdvertPresentationDelay = 5000
                };

                // Without a triggers key, Triggers stays null rather than becoming an empty list.
                if (advertisingConfig["triggers"] != null)
                {
                    config.Triggers = ParseArray(advertisingConfig, "triggers");
                }
            }
            return config;
        }
    }
}
