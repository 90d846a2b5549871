/*
 * Reads a subscription's start, current period start and expiry dates from JSON using Newtonsoft's
 * DateTime conversion.
 */
using Newtonsoft.Json.Linq;
using System;

namespace GarvaTo.Private.Types.Account
{
    public sealed class SubscriptionValidity
    {
        public DateTime Starts { get; set; }
        public DateTime PeriodStarts { get; set; }
        public DateTime Expires { get; set; }

        /// <summary>
        /// The token must not be null. When validity is absent, Subscription substitutes an empty
        /// SubscriptionValidity instead of calling this.
        /// </summary>
        internal static SubscriptionValidity FromJToken(JToken token)
        {
            return new SubscriptionValidity
            {
                Starts = token.Value<DateTime>("starts"),
                PeriodStarts = token.Value<DateTime>("periodstarts"),
                Expires = token.Value<DateTime>("expires")
            };
        }
    }
}
