/*
 * Holds the two URLs read from a JSON token's "start" and "complete" keys; FromJToken copies them
 * without checks, so a missing key leaves that property null.
 */
using Newtonsoft.Json.Linq;
using GarvaTo.Internal;

namespace GarvaTo.Private.Types.Account
{
    public class AcquireSubscriptionUrl
    {
        public string StartUrl { get; set; }
        
        public string EndUrl { get; set; }
        
        public static AcquireSubscriptionUrl FromJToken(JToken token, IMusicClientSettings settings = null)
        {
            return new AcquireSubscriptionUrl()
            {
                StartUrl = token.Value<string>("start"),
                EndUrl = token.Value<string>("complete")
            };
        }
    }
}
