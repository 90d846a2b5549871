using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Payments
{
    /// <summary>
    /// Represents polling information for a given payment provider
    /// </summary>
    public sealed class PaymentProviderPolling
    {
        /// <summary>
        /// Gets the amount of seconds, when polling is enabled that must elapse to indicate that the polling request has timed-out.
        /// </summary>
        public int TimeOutSecs { get; set; }

        /// <summary>
        /// Gets the amount of seconds between polling requests.
        /// </summary>
        public int IntervalSecs { get; set; }

        /// <summary>
        /// Null input means the provider does not poll; missing numeric fields read as zero.
        /// </summary>
        internal static PaymentProviderPolling FromJToken(JToken item, GarvaTo.Internal.IMusicClientSettings settings = null)
        {
            if (item == null)
                return null;

            var result = new PaymentProviderPolling()
            {
                TimeOutSecs = item.Value<int>("timeoutsecs"),
                IntervalSecs = item.Value<int>("intervalsecs"),
            };

            return result;
        }
    }
}
