/*
 * Builds the banner and overlay advertising configurations from one JSON advertising object, using
 * one section key for each configuration.
 */
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Config
{
    public class AdvertisingSettings
    {
        private const string BannerParameter = "banner";
        private const string OverlayParameter = "overlay";

        public AdvertisingConfiguration Banner { get; set; }

        public AdvertisingConfiguration Overlay { get; set; }

        public static AdvertisingSettings FromJToken(JToken item)
        {
            var config = new AdvertisingSettings();
            // A null item leaves both properties null; otherwise each one is null only when its
            // own section is absent.
            if (item != null)
            {
                config.Banner = AdvertisingConfiguration.FromJToken(BannerParameter, item);
                config.Overlay = AdvertisingConfiguration.FromJToken(OverlayParameter, item);
            }

            return config;
        }
    }
}
