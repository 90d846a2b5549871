/*
 * Describes the user view. Its request query parameters come from device and caller metadata, and
 * its response slots are parsed into feature, configuration, subscription, profile, taste and
 * payment data. The constructor registers one parser per slot name, matched without regard to
 * case, and the base View runs them while reading the slots array. After that pass, FromJToken
 * falls back to a configuration built only from the top-level territory when no config slot filled
 * one.
 */
namespace GarvaTo.Private.Views
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using global::GarvaTo.Commands;
    using global::GarvaTo.Internal;
    using global::GarvaTo.Private.Internal;
    using global::GarvaTo.Private.Types.Account;
    using global::GarvaTo.Private.Types.Config;
    using global::GarvaTo.Private.Types.Payments;
    using global::GarvaTo.Types;
    public class UserHomeView : View
    {

        public UserHomeView()
        {
            // Each lambda assigns straight to a property, so a slot that is absent, or whose
            // parser throws, leaves that property null.
            var slotMappings = new Dictionary<string, Action<JToken>>(StringComparer.OrdinalIgnoreCase);
            slotMappings.Add("defaultfeatures", token => DefaultFeatures = FeatureConfiguration.FromJToken(token));
            slotMappings.Add("activefeatures", token => ActiveFeatures = FeatureConfiguration.FromJToken(token));
            slotMappings.Add("config", token => Configuration = MusicClientConfiguration.FromJToken(token));
            // The key tasteFavorites is camel-cased, but the OrdinalIgnoreCase comparer matches it
            // in any casing the server sends.
            slotMappings.Add("tasteFavorites", token => TasteFavourites = ParseNamedList(token, Relationship.FromJToken));
            slotMappings.Add("variants", token => Variants = ParseVariantsJToken(token));
            // Inside these lambdas the names Subscriptions and AvailableProviders resolve to the
            // types, so their static FromJToken methods are called and the results are stored in
            // the same-named properties.
            slotMappings.Add("subscriptions", token => Subscriptions = Subscriptions.FromJToken(token));
            slotMappings.Add("profile", token => Profile = Types.Account.Profile.FromJToken(token));
            slotMappings.Add("paymentproviders", token => AvailableProviders = AvailableProviders.FromJToken(token));
            SlotParseMappings = slotMappings;
        }

        #region Properties

        public FeatureConfiguration DefaultFeatures { get; set; }
        public FeatureConfiguration ActiveFeatures { get; set; }

        public MusicClientConfiguration Configuration { get; set; }

        public Subscriptions Subscriptions { get; set; }

        public List<Relationship> TasteFavourites { get; set; }

        public List<KeyValuePair<string, string>> Variants { get; set; }

        public Profile Profile { get; set; }

        public AvailableProviders AvailableProviders { get; set; }
        #endregion

        #region Metadata
        public bool IdentifyTerritory { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string Mcc { get; set; }
        public string Mnc { get; set; }
        public bool StoreNotFound { get; internal set; }
        public bool UseCallerIp { get; set; }
        public string Territory { get; set; }

        public string DeviceId { get; set; }
        #endregion

        #region Overrides
        internal override string ViewPath
        {
            get { return "user"; }
        }

        public override View FromJToken(JToken content, IMusicClientSettings settings = null)
        {
            // Runs the slot parsers first, so the null check below can see whether a config slot
            // was present and parsed.
            base.FromJToken(content, settings);

            if (Configuration == null)
            {
                // The fallback configuration carries only Territory; all other configuration
                // fields stay at their defaults.
                this.Configuration = new MusicClientConfiguration
                {
                    Territory = content.Value<string>("territory"),
                };
            }
            return this;
        }

        /// <summary>
        /// Builds a fresh list without calling the base method, so only the device fields below are
        /// sent for this view.
        /// </summary>
        internal override List<KeyValuePair<string, string>> CreateQueryParams()
        {
            var queryParams = new List<KeyValuePair<string, string>>();

            queryParams.AddIfNotNull("manufacturer", Manufacturer);
            queryParams.AddIfNotNull("model", Model);
            queryParams.AddIfNotNull("mnc", Mnc);
            queryParams.AddIfNotNull("mcc", Mcc);
            // UseCallerIp set to false passes null rather than the text false, so only the true
            // case is meant to reach the query.
            queryParams.AddIfNotNull("usecallerip", UseCallerIp ? "true" : null);
            queryParams.AddIfNotNull("deviceid", DeviceId);

            return queryParams;
        }

        static List<KeyValuePair<string, string>> ParseVariantsJToken(JToken token)
        {
            var result = new List<KeyValuePair<string, string>>();
            if (token != null)
            {
                var variants = token.SelectToken("variants");
                if (variants != null)
                {
                    // The slot content holds a nested variants object whose properties become
                    // string pairs; for example {"variants":{"x":"1"}} gives one pair x=1. A null
                    // token or a missing inner object gives an empty list.
                    result = JsonConvert.DeserializeObject<Dictionary<string, string>>(variants.ToString())
                        .ToList();
                }
            }

            return result;
        }
        #endregion
    }
}
