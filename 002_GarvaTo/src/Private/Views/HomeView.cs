/*
 * Describes the home view: the query parameters sent with the request and the slots read from the
 * reply. The parameterless constructor maps slot names to parsers that fill the default features,
 * premium offerings, configuration, new releases and radio stations. Slot names are matched
 * without regard to case. CreateQueryParams passes the device, carrier and caller-IP values as
 * query parameters.
 */
using System;
using System.Collections.Generic;
using GarvaTo.Private.Internal;
using GarvaTo.Private.Types.Account;
using GarvaTo.Private.Types.Config;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Views
{
    public class HomeView : View
    {
        public HomeView()
        {
            // A key such as "featuredcollections" still reaches the FeaturedCollections entry,
            // because the comparer ignores case.
            SlotParseMappings = new Dictionary<string, Action<JToken>>(StringComparer.OrdinalIgnoreCase)
            {
                { "defaultfeatures", token => DefaultFeatures = FeatureConfiguration.FromJToken(token) },
                { "premiumofferings", token => PremiumOfferings = PremiumOfferings.FromJToken(token) },
                { "config", token => Configuration = MusicClientConfiguration.FromJToken(token) },
                { "FeaturedCollections", token => NewReleases = ParseNamedList<Product>(token, Product.FromJTokenPrivate, "musiccollectionlist", null) },
                { "radioStations", token => RadioStations = ParseNamedList<Mix>(token, Mix.FromJTokenPrivate, "items", null) }
            };
        }

        /// <summary>
        /// This constructor leaves SlotParseMappings unset and only records StoreNotFound.
        /// </summary>
        public HomeView(bool storeNotFound)
        {
            StoreNotFound = storeNotFound;
        }

        public bool StoreNotFound { get; internal set; }

        public List<Product> NewReleases { get; set; }

        public FeatureConfiguration DefaultFeatures { get; set; }

        public PremiumOfferings PremiumOfferings { get; set; }

        public MusicClientConfiguration Configuration { get; set; }

        public List<Mix> RadioStations { get; set; }

        public bool IdentifyTerritory { get; set; }

        public string Manufacturer { get; set; }

        public string Model { get; set; }

        public string Mcc { get; set; }

        public string Mnc { get; set; }

        public bool UseCallerIp { get; set; }

        /// <summary>
        /// "home" is the view segment used when the request path is built.
        /// </summary>
        internal override string ViewPath
        {
            get { return "home"; }
        }

        /// <summary>
        /// Each value is passed through DictionaryExtender.AddIfNotNull with its own query key.
        /// </summary>
        internal override List<KeyValuePair<string, string>> CreateQueryParams()
        {
            var parameters = new List<KeyValuePair<string, string>>();
            DictionaryExtender.AddIfNotNull(parameters, "manufacturer", Manufacturer);
            DictionaryExtender.AddIfNotNull(parameters, "model", Model);
            DictionaryExtender.AddIfNotNull(parameters, "mnc", Mnc);
            DictionaryExtender.AddIfNotNull(parameters, "mcc", Mcc);
            // When UseCallerIp is false, null is passed instead of "false", so the parameter can
            // only appear as "true".
            DictionaryExtender.AddIfNotNull(parameters, "usecallerip", UseCallerIp ? "true" : null);
            return parameters;
        }
    }
}
