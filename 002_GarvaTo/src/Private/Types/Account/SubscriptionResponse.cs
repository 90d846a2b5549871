/*
 * Holds the subscriptions, credit, device and territory read from an account response.
 * AcquireSubscriptionResponse copies these four values from it after parsing.
 */
using System.Collections.Generic;
using GarvaTo.Commands;
using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Account
{
    public class SubscriptionResponse
    {
        public SubscriptionResponse()
        {
            // Starting with an empty list means a response built directly never has a null
            // Subscriptions.
            Subscriptions = new List<Subscription>();
        }

        public IList<Subscription> Subscriptions { get; set; }
        public Credit Credit { get; set; }
        public Device Device { get; set; }
        public string SubscriptionTerritory { get; set; }

        public static SubscriptionResponse FromJToken(JToken token, IMusicClientSettings settings = null)
        {
            // Value<JArray> gives null when "subscriptions" is missing, which is why
            // AcquireSubscriptionResponse checks for the array before calling here.
            return new SubscriptionResponse
            {
                Subscriptions = new ArrayJsonProcessor().ParseList(token.Value<JArray>("subscriptions"), null, Subscription.FromJToken, settings: settings),
                Credit = Credit.FromJToken(token["credit"]),
                Device = Device.FromJToken(token["device"]),
                SubscriptionTerritory = token.Value<string>("subscriptionterritory")
            };
        }

    }
}
