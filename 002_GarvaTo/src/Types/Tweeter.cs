/*
 * Holds a social account's name and display name read from JSON, with DisplayHandle formatted as
 * "@" plus the display name, e.g. "band" gives "@band".
 */
using Newtonsoft.Json.Linq;

namespace GarvaTo.Types
{
    public class Tweeter
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string DisplayHandle { get { return string.Format("@{0}", DisplayName); } }

        internal static Tweeter FromJToken(JToken token)
        {
            return new Tweeter
            {
                Name = token.Value<string>("name"),
                DisplayName = token.Value<string>("displayname"),
            };
        }
    }
}
