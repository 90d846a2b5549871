/*
 * Turns a creative token into its companion, linear and non-linear parts, delegating each to that
 * part's own parser.
 */
using Newtonsoft.Json.Linq;
using System.Linq;

namespace GarvaTo.Private.Types.Advertising.Vast
{
    public class Creative
    {
        /// <summary>
        /// Lets code build a creative holding only a Linear part; every other property stays null.
        /// </summary>
        internal Creative(Linear linear)
        {
            Linear = linear;
        }

        private Creative() { }

        public string AdId { get; private set; }
        public CompanionAd[] CompanionAds { get; private set; }
        public Linear Linear { get; private set; }
        public NonLinearAds NonLinearsAds { get; private set; }

        public static Creative[] FromJArray(JArray creatives)
        {
            // A null array gives an empty array.
            if (creatives != null)
            {
                return creatives.Select(FromJToken).ToArray();
            }

            return new Creative[0];
        }

        public static Creative FromJToken(JToken creative)
        {
            if (creative == null)
            {
                return null;
            }

            // CompanionAds is never null here and Linear is null when "linear" is absent, while
            // NonLinearsAds is always an instance because NonLinearAds.FromJToken never returns
            // null.
            return new Creative
            {
                AdId = creative.Value<string>("adid"),
                CompanionAds = CompanionAd.FromJArray(creative.Value<JArray>("companionads")),
                Linear = Linear.FromJToken(creative.Value<JToken>("linear")),
                NonLinearsAds = NonLinearAds.FromJToken(creative.Value<JToken>("nonlinearads")),
            };
        }
    }
}
