using System;

using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Payments
{
    /// <summary>
    /// Represents a payment provider as returned by the PaymentsService
    /// </summary>
    public sealed class PaymentProvider
    {
        /// <summary>
        /// Gets a string representing the type of the payment provider.
        /// </summary>
        public String Type { get; set; }

        /// <summary>
        /// Gets the images associated with the payment provider.
        /// </summary>
        public PaymentProviderImages Images { get; set; }

        /// <summary>
        /// Gets the name of the payment provider.
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// Gets the ID of the payment provider.
        /// </summary>
        public String Id { get; set; }

        /// <summary>
        /// Gets the polling information for the payment provider.
        /// </summary>
        public PaymentProviderPolling Polling { get; set; }

        /// <summary>
        /// An empty name is stored as null so callers have one check for "no name".
        /// </summary>
        internal static PaymentProvider FromJToken(JToken item, GarvaTo.Internal.IMusicClientSettings settings = null)
        {
            // Images and polling are null when their objects are absent.
            var result = new PaymentProvider()
            {
                Type = item.Value<String>("type"),
                Images = PaymentProviderImages.FromJToken(item.SelectToken("images")),

                Name = !string.IsNullOrEmpty(item.Value<String>("name")) ? item.Value<String>("name") : null,

                Id = item.Value<String>("id"),
                Polling = PaymentProviderPolling.FromJToken(item.SelectToken("polling")),
            };

            return result;
        }
    }
}
