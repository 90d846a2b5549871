using System;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Payments
{
    /// <summary>
    /// Represents the images that are available for a given payment provider
    /// </summary>
    public sealed class PaymentProviderImages
    {
        /// <summary>
        /// Gets the large image that is available for this payment provider
        /// </summary>
        /// <remarks>
        /// This may return null if no large image was supplied
        /// </remarks>
        public Uri Large { get; set; }

        /// <summary>
        /// Gets the small image that is available for this payment provider
        /// </summary>
        public Uri Small { get; set; }

        /// <summary>
        /// Returns null when there is no images object, so Images on the provider can be null.
        /// </summary>
        internal static PaymentProviderImages FromJToken(JToken item, GarvaTo.Internal.IMusicClientSettings settings = null)
        {
            if (item == null)
                return null;

            // Empty or missing URLs give null; a non-empty string that is not a valid URI throws
            // from the Uri constructor.
            var result = new PaymentProviderImages()
            {
                Large = !string.IsNullOrEmpty(item.Value<String>("large")) ? new Uri(item.Value<String>("large")) : null,
                Small = !string.IsNullOrEmpty(item.Value<String>("small")) ? new Uri(item.Value<String>("small")) : null,
            };

            return result;
        }
    }
}
