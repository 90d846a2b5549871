using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using GarvaTo.Private.Types.Config;
using GarvaTo.Private.Types.Payments;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarvaTo.Private.Types.Account
{
    /// <summary>
    /// Typed reading of an acquire-subscription reply. Which fields get set depends on the reply
    /// "type"; fields not tied to that type keep their defaults.
    /// </summary>
    public sealed class AcquireSubscriptionResponse : SubscriptionResponse
    {
        /// <summary>
        /// The product id to be used when queiring the store
        /// </summary>
        public string PaymentProductId { get; set; }

        /// <summary>
        /// The id of the transaction to used when properly abandoning a transaction when necessary
        /// </summary>
        public string TransactionId { get; set; }

        /// <summary>
        /// Reason for the conflict. May impact actions taken, but in general just provides more context
        /// as to which subscription exists already
        /// </summary>
        public SubscriptionConflictType ConflictType { get; set; }

        /// <summary>
        /// The previous subscription's validity in days (rounded up)
        /// </summary>
        public int PreviousSubscriptionLength { get; set; }

        /// <summary>
        /// The OfferingId of the offering being subscrubed to
        /// </summary>
        public string OfferingId { get; private set; }

        /// <summary>
        /// The hash is either the Apple's iAP Payments hash for an iTunes payment, or an internal hash that
        /// identifies the payment in our system.
        /// 
        /// For 3rd party payments, we are expected to pass this opaquely to the Completion.Url per the
        /// API spec without inspecting its value
        /// </summary>
        public string Hash { get; private set; }

        public string Id { get; private set; }
       
        public FeatureConfiguration ActiveFeatures { get; private set; }
       
        public SubscriptionValidity Validity { get; private set; }
        
        /// <summary>
        /// Completiom Url for 3rd party payment provider purchases
        /// </summary>
        public Uri CompleteUrl { get; private set; }
        
        /// <summary>
        /// List of payment providers when the offering requestsed supports payment via 3rd party payment
        /// providers
        /// </summary>
        public IEnumerable<PaymentProvider> PaymentProviders { get; private set; }


        /// <summary>
        /// Only the fields for the matching "type" are filled. An unknown or missing type still
        /// yields an object, with only the shared fields read further down.
        /// </summary>
        internal static AcquireSubscriptionResponse FromDefaultJToken(JToken response, IMusicClientSettings settings)
        {
            var acquireSubscriptionResponse = new AcquireSubscriptionResponse();

            var responseType = response.Value<string>("type");
            switch (responseType)
            {
                case "paymentrequired":
                    acquireSubscriptionResponse.PaymentProductId = response.Value<string>("paymentproductid");
                    acquireSubscriptionResponse.TransactionId = response.Value<string>("transactionid");
                    break;
                case "conflict":
                    // An unknown or missing conflict type maps to SubscriptionConflictType.None
                    // instead of throwing.
                    acquireSubscriptionResponse.ConflictType = ParseHelper.ParseEnumOrDefault<SubscriptionConflictType>(response.Value<string>("conflicttype"), SubscriptionConflictType.None);
                    break;
                case "iospaymentinfo":
                    acquireSubscriptionResponse.Hash = response.Value<string>("hash");
                    break;
                case "paymentproviders":
                    // Assumes "items" is present for this type. A missing array throws
                    // NullReferenceException on items.Count.
                    var items = response.Value<JArray>("items");
                    var providers = new List<PaymentProvider>(items.Count);
                    foreach (var item in items)
                    {
                        // Each provider is parsed without settings. Null entries returned by
                        // FromJToken are still added to the list.
                        providers.Add(PaymentProvider.FromJToken(item, null));
                    }
                    acquireSubscriptionResponse.PaymentProviders = providers;
                    // A missing "complete" value makes the Uri constructor throw, so this reply
                    // type needs it.
                    acquireSubscriptionResponse.CompleteUrl = new Uri(response.Value<string>("complete"));
                    acquireSubscriptionResponse.Hash = response.Value<string>("hash");
                    break;
            }
            // The shared subscription fields are copied only when a "subscriptions" array exists.
            // Otherwise the inherited properties keep their defaults, for example an empty
            // Subscriptions list.
            if (response.Value<JArray>("subscriptions") != null)
            {
                var subscriptionsResponse = SubscriptionResponse.FromJToken(response, settings);
                if (subscriptionsResponse != null)
                {
                    acquireSubscriptionResponse.Device = subscriptionsResponse.Device;
                    acquireSubscriptionResponse.Credit = subscriptionsResponse.Credit;
                    acquireSubscriptionResponse.Subscriptions = subscriptionsResponse.Subscriptions;
                    acquireSubscriptionResponse.SubscriptionTerritory = subscriptionsResponse.SubscriptionTerritory;
                }
            }
            // These fields are read for every reply type, whatever the value of "type".
            acquireSubscriptionResponse.Id = response.Value<string>("id");
            acquireSubscriptionResponse.OfferingId = response.Value<string>("offeringid");
            var featuresToken = response.SelectToken("features");
            if (featuresToken != null)
            {
                acquireSubscriptionResponse.ActiveFeatures = FeatureConfiguration.FromJToken(featuresToken);
            }
            var validityToken = response.SelectToken("validity");
            if (validityToken != null)
            {
                acquireSubscriptionResponse.Validity = SubscriptionValidity.FromJToken(validityToken);
            }

            return acquireSubscriptionResponse;

        }
    }
}
