using System.Collections.Generic;
using GarvaTo.Commands;
using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Payments
{
    /// <summary>
    /// Represents a (zone-specific) list of available payment providers as returned by the PaymentsService
    /// </summary>
    public class AvailableProviders
    {
        /// <summary>
        /// Gets a list of available payment providers
        /// </summary>
        public List<PaymentProvider> Available { get; private set; }

        /// <summary>
        /// Gets a list of payment provider types that are supported by the syste
        /// </summary>
        public List<string> SupportedPaymentProviders { get; private set; }

        /// <summary>
        /// Reads the provider list and the supported type names; settings is passed through to each
        /// provider parser.
        /// </summary>
        internal static AvailableProviders FromJToken(JToken item, IMusicClientSettings settings = null)
        {
            var providers = new AvailableProviders();
            var arrayProcessor = new ArrayJsonProcessor();

            var availableToken = item["available"];
            providers.Available = arrayProcessor.ParseList<PaymentProvider>(availableToken, "available", PaymentProvider.FromJToken, settings);

            // When the key is absent the list keeps the empty one set by the constructor, never
            // null.
            var supportedPaymentProviders = item.Value<JArray>("supportedpaymentproviders");
            if (supportedPaymentProviders != null)
            {
                List<string> list = new List<string>();
                foreach (var provider in supportedPaymentProviders)
                {
                    // Each entry is taken as a plain string; a non-string entry converts to its
                    // string value or fails here.
                    list.Add(provider.Value<string>());
                }

                providers.SupportedPaymentProviders = list;
            }

            return providers;
        }

        /// <summary>
        /// Creates a new AvailableProviders object
        /// </summary>
        public AvailableProviders()
        {
            this.SupportedPaymentProviders = new List<string>();
        }
    }
}
