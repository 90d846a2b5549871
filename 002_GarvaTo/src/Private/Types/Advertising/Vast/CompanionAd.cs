/*
 * Builds companion ads from JSON, filling the shared fields through CommonAd with the
 * "companionclickthrough" key and adding the ad's tracking events.
 */
using Newtonsoft.Json.Linq;
using System.Linq;

namespace GarvaTo.Private.Types.Advertising.Vast
{
    public class CompanionAd : CommonAd
    {
        private CompanionAd() { }

        public TrackingEvent[] TrackingEvents { get; private set; }

        public static CompanionAd[] FromJArray(JArray companionAds)
        {
            // A null array gives an empty array; a null element inside it becomes a null entry.
            if (companionAds != null)
            {
                return companionAds.Select(FromJToken).ToArray();
            }

            return new CompanionAd[0];
        }

        public static CompanionAd FromJToken(JToken companionAd)
        {
            if (companionAd == null)
            {
                return null;
            }

            var ad = new CompanionAd();
            PopulateCommonFieldsFromJToken(ad, companionAd, "companionclickthrough");
            // A missing "trackingevents" array yields an empty TrackingEvents array.
            ad.TrackingEvents = TrackingEvent.FromJArray(companionAd.Value<JArray>("trackingevents"));
            return ad;
        }
    }
}
