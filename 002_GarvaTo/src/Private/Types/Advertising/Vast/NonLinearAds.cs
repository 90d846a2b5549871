/*
 * Parses a non-linear ads block into its ads and the tracking events of the block. Each
 * NonLinearAd reads its own aspect, duration and scaling values, then fills the shared CommonAd
 * fields using the "nonlinearclickthrough" key.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace GarvaTo.Private.Types.Advertising.Vast
{
    public class NonLinearAd : CommonAd
    {
        private NonLinearAd() { 
        }

        public bool MaintainAspectRatio { get; private set; }
        public TimeSpan MinSuggestedDuration { get; private set; }
        public bool Scalable { get; private set; }

        /// <summary>
        /// A null array gives an empty array.
        /// </summary>
        public static NonLinearAd[] FromJArray(JArray nonLinearAds)
        {
            if (nonLinearAds != null)
            {
                return nonLinearAds.Select(FromJToken).ToArray();
            }

            return new NonLinearAd[0];
        }

        public static NonLinearAd FromJToken(JToken nonLinearAd)
        {
            // A null token returns null.
            if (nonLinearAd == null)
            {
                return null;
            }

            var nonLinear = new NonLinearAd();

            nonLinear.MaintainAspectRatio = nonLinearAd.Value<bool>("maintainaspectratio");
            // Clock text such as "00:00:15" is parsed; a missing key gives TimeSpan.Zero.
            nonLinear.MinSuggestedDuration = (TimeSpan?)nonLinearAd["minsuggestedduration"] ?? TimeSpan.Zero;
            nonLinear.Scalable = nonLinearAd.Value<bool>("scalable");

            // Sets only CommonAd properties, which the lines above never touch, so running it
            // after them does not change the result.
            PopulateCommonFieldsFromJToken(nonLinear, nonLinearAd, "nonlinearclickthrough");

            return nonLinear;
        }
    }

    public class NonLinearAds
    {
        private NonLinearAds () { }

        public NonLinearAd[] Ads { get; private set; }
        public TrackingEvent[] TrackingEvents { get; private set; }

        public static NonLinearAds FromJToken(JToken nonLinearAds)
        {
            // An instance is returned even for a null token; its Ads and TrackingEvents then stay
            // null, whereas a token merely lacking those arrays yields empty arrays.
            var nonLinear = new NonLinearAds();

            if (nonLinearAds != null)
            {
                nonLinear.Ads = NonLinearAd.FromJArray(nonLinearAds.Value<JArray>("nonlinear"));
                nonLinear.TrackingEvents = TrackingEvent.FromJArray(nonLinearAds.Value<JArray>("trackingevents"));
            }

            return nonLinear;
        }
    }
}
