/*
 * Reads four optional upsell groups from a JSON token; for each key present, its "offerings" child
 * is handed to Upsell.FromJToken, and an absent key leaves the matching property null.
 */
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Account
{
    public class Upsells
    {
        public Upsell SkipsAllowed { get; set; }
        public Upsell OfflineStations { get; set; }
        public Upsell OnDemandTracks { get; set; }
        public Upsell Advertising { get; set; }

        /// <summary>
        /// The token itself is not null-checked.
        /// </summary>
        public static Upsells FromJToken(JToken jtoken, GarvaTo.Internal.IMusicClientSettings settings = null)
        {
            var skipsAllowed = jtoken.SelectToken("skipsallowed");
            var offlineStations = jtoken.SelectToken("offlinestations");
            var onDemandTracks = jtoken.SelectToken("ondemandtracks");
            var advertising = jtoken.SelectToken("advertising");

            return new Upsells
            {
                SkipsAllowed = skipsAllowed == null ? null : Upsell.FromJToken(skipsAllowed.SelectToken("offerings")),
                OfflineStations = offlineStations == null ? null : Upsell.FromJToken(offlineStations.SelectToken("offerings")),
                OnDemandTracks = onDemandTracks == null ? null : Upsell.FromJToken(onDemandTracks.SelectToken("offerings")),
                Advertising = advertising == null ? null : Upsell.FromJToken(advertising.SelectToken("offerings"))
            };
        }

        /// <summary>
        /// Returns true only when the given offering is null and false for any non-null offering;
        /// this instance's own values are not consulted.
        /// </summary>
        public bool HasChangedRelativeTo(Offering offering)
        {
            if (offering == null)
            {
                return true;
            }
            return false;
        }
    }
}
