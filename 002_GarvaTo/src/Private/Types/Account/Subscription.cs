/*
 * Maps one subscription JSON object to a Subscription, including the optional payments block and
 * the validity dates. A null token yields null, and an absent validity becomes an empty
 * SubscriptionValidity, so a parsed subscription always has a non-null Validity.
 */
using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Account
{
    public class Subscription
    {
        public string Id { get; set; }
        public SubscriptionStatus Status { get; set; }
        public string PackageId { get; set; }
        public bool FreeTrial { get; set; }
        public string PaymentsProcessor { get; set; }
        public string PaymentsId { get; set; }
        public string PaymentsErrorMessage { get; set; }
       
        public SubscriptionValidity Validity { get; set; }

        public static Subscription FromJToken(JToken token, IMusicClientSettings settings = null)
        {
            if (token != null)
            {
                // Status parsing is given SubscriptionStatus.None as its fallback value.
                var subscription = new Subscription
                {
                    Id = token.Value<string>("id"),
                    Status = ParseHelper.ParseEnumOrDefault(token.Value<string>("status"), SubscriptionStatus.None),
                    PackageId = token.Value<string>("packageid"),
                    FreeTrial = token.Value<bool>("freetrial")
                };

                // The three payments fields stay null when the response has no payments object.
                var payments = token.SelectToken("payments");
                if (payments != null)
                {
                    subscription.PaymentsProcessor = payments.Value<string>("processor");
                    subscription.PaymentsId = payments.Value<string>("id");
                    subscription.PaymentsErrorMessage = payments.Value<string>("errormessage");
                }

                // Validity can be missing from content that has expired
                subscription.Validity = token["validity"] == null ? new SubscriptionValidity() : SubscriptionValidity.FromJToken(token["validity"]);

                return subscription;
            }
            // Null input gives null, so callers can pass token lookups straight in.
            return null;
        }
    }
}
