using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Payments
{
    /// <summary>
    /// Represents the response returned after calling the IMusicClient.StartPaymentAsync function
    /// </summary>
    public sealed class StartPaymentResponse
    {
        /// <summary>
        /// Gets the type of payment provider that you are calling, this affects which parameters need to be checked on the response object.
        /// </summary>
        /// <remarks>
        /// i.e. Polling, Web, Android, iOS etc.
        /// </remarks>
        public string Type { get; set; }

        /// <summary>
        /// Which properties are filled depends on "type"; callers must check Type before reading
        /// them.
        /// </summary>
        internal static StartPaymentResponse FromDefaultJToken(JToken response, GarvaTo.Internal.IMusicClientSettings settings)
        {
            var result = new StartPaymentResponse();

            var itemType = response.Value<String>("type");
            result.Type = itemType;
            switch (itemType)
            {
                // Only Redirect, ProductIdentifier and ProviderTransactionId are set for this
                // type; Provider and Parameters stay null.
                case "iosstartpaymentinfo":
                    // iOS DCB payment
                    result.Redirect = response.Value<String>("redirect");
                    result.ProductIdentifier = response.Value<String>("itunesproductid");
                    result.ProviderTransactionId = response.Value<String>("providertransactionid");
                    break;

                case "clientstartpaymentinfo":
                    // Client DCB payment
                    result.Provider = response.Value<String>("provider");

                    // The provider may send some additional information if the client requires it
                    var parameterToken = response.SelectToken("parameters");
                    // Parameters is never null for this type: it is empty when the service sends
                    // none.
                    var parameters = new Dictionary<string, string>();
                    if (parameterToken != null)
                    {
                        parameters = parameterToken.ToObject<Dictionary<string, string>>();
                    }
                    result.Parameters = parameters;

                    break;

                // Unknown types return an object with every field null but Type.
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Gets the redirct URL that will be available for iOS DCB payments
        /// </summary>
        public string Redirect { get; set; }

        /// <summary>
        /// Gets the product identifier code that can be used with the iOS In-App store to make the purchase
        /// </summary>
        public string ProductIdentifier { get; set; }

        /// <summary>
        /// Gets the provider transaction ID for the iOS DCB transaction
        /// </summary>
        public string ProviderTransactionId { get; set; }

        /// <summary>
        /// Gets the provider of the client side payment type.
        /// </summary>
        public string Provider { get; set; }

        /// <summary>
        /// Gets the parameters of the client side payment type
        /// </summary>
        public Dictionary<string, string> Parameters { get; set; }
    }
}
