/*
 * Holds the value and version strings of an ad-system JSON node. The private constructor makes
 * FromJToken the only way to create one, and FromJToken returns null for a null token.
 */
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Advertising.Vast
{
    public class AdSystem
    {
        private AdSystem() { }

        public string Value { get; private set; }

        public string Version { get; private set; }

        public static AdSystem FromJToken(JToken advertSystem)
        {
            if (advertSystem != null)
            {
                return new AdSystem
                {
                    Value = advertSystem.Value<string>("value"),
                    Version = advertSystem.Value<string>("version")
                };
            }
            return null;
        }
    }
}
