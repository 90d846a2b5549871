using System.Collections.Generic;
using System.Linq;
using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using GarvaTo.Private.Types.Config;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Account
{
    /// <summary>
    /// Provides information about a particular offering. Currently only one offering is present by default, but in
    /// the future, an account might be placed into various offerings and the UI might be expected to show certain
    /// offering related attributes.
    /// </summary>
    public sealed class Offering
    {
        /// <summary>
        /// Provides a unique value by which an offering can be represented
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// The name of the offering. Intended for display to the user.
        /// </summary>
        public string ProductName { get; set; }
        /// <summary>
        /// Provides more detail to the customer
        /// </summary>
        public string Description { get; set; }
        
        /// <summary>
        /// ProductDetailsDescription as exposed on the iPhone Catalog.
        /// </summary>
        public string ClientDescription { get; set; }

        /// <summary>
        /// List of all feature descriptions available for this offering
        /// </summary>
        public List<FeatureDescription> FeatureDescriptions { get; set; }

        /// <summary>
        /// Provides the order in which a client should display the offering. Lowest values are
        /// sorted at the top of the list.
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// List of all packages available for this offering
        /// </summary>
        public List<Package> Packages { get; set; }

        /// <summary>
        /// If the user is eligible for a free trial, a free trial object is provided to describe the duration
        /// of the trial
        /// </summary>
        public FreeTrial FreeTrial { get; set; }

        /// <summary>
        /// The list of active subscriptions associated with this particular offering. In most cases, a user will
        /// not have many unless they are in the process of changing subscriptions.
        /// </summary>
        public List<Subscription> Subscriptions { get; set; }

        /// <summary>
        /// List of features available with an active subcription
        /// </summary>
        public FeatureConfiguration Features { get; set; }

        /// <summary>
        /// Offerings only track bundle information. Bundles track all of the bundles
        /// that contain the offering this offering.
        /// </summary>
        public Bundle Bundle { get; set; }

        /// <summary>
        /// More convenient to check for new slick api
        /// </summary>
        public bool IsBundle { get; set; }

        /// <summary>
        /// Helper method for getting a strongly typed object from a JToken element
        /// </summary>
        /// <param name="jtoken"></param>
        /// <param name="settings"></param>
        /// <returns>An offering object</returns>
        public static Offering FromJToken(JToken jtoken, IMusicClientSettings settings = null)
        {
            // Any of these arrays may be missing. The substitutions below turn a missing array
            // into an empty list, never null.
            var packagesArray = jtoken.Value<JArray>("packages");
            var descriptionsArray = jtoken.Value<JArray>("featuredescriptions");
            var subscriptionsArray = jtoken.Value<JArray>("subscriptions");

            var tokenFeatures = jtoken.SelectToken("features");
            var offering = new Offering
            {
                Features = tokenFeatures == null ? null : FeatureConfiguration.FromJToken(tokenFeatures),
                Id = jtoken.Value<string>("id"),
                ProductName = jtoken.Value<string>("productname"),
                Description = jtoken.Value<string>("description"),
                ClientDescription = jtoken.Value<string>("clientdescription"),
                Order = jtoken.Value<int>("order")
            };

            offering.Packages = new ArrayJsonProcessor().ParseList(packagesArray ?? new JArray(), 
                                                                    null, 
                                                                    Package.FromJToken, 
                                                                    settings: settings);

            offering.Subscriptions = new ArrayJsonProcessor().ParseList(subscriptionsArray ?? new JArray(),
                                                                        null,
                                                                        Subscription.FromJToken,
                                                                        settings: settings);

            offering.FreeTrial = FreeTrial.FromJToken(jtoken["freetrial"], null);

            offering.FeatureDescriptions = new ArrayJsonProcessor().ParseList(descriptionsArray ?? new JArray(),
                                                                                null,
                                                                                FeatureDescription.FromJToken,
                                                                                settings: settings);

            offering.Bundle = Bundle.FromJToken(jtoken["bundle"], null);
            // IsBundle is derived from whether a bundle was parsed, so it stays in step with
            // Bundle.
            offering.IsBundle = offering.Bundle != null;
            
            return offering;
        }

        /// <summary>
        /// True when any compared field differs from the given offering, or when that offering is
        /// null. Subscriptions are not compared.
        /// </summary>
        public bool HasChangedRelativeTo(Offering offering)
        {
            if (offering == null)
            {
                return true;
            }

            return HasFeaturesChangedRelativeTo(offering.Features) ||
                HasPackagesChangedRelativeTo(offering.Packages) ||
                Id != offering.Id ||
                ProductName != offering.ProductName ||
                Description != offering.Description ||
                ClientDescription != offering.ClientDescription ||
                Order != offering.Order ||
                FreeTrial != offering.FreeTrial ||
                HasFeatureDescriptionsChangedRelativeTo(offering.FeatureDescriptions) ||
                Bundle != offering.Bundle;
        }

        /// <summary>
        /// Compares by position, so the same items in a different order count as changed. If either
        /// list is null, the result is unchanged only when both are null.
        /// </summary>
        private bool HasFeatureDescriptionsChangedRelativeTo(List<FeatureDescription> featureDescriptions)
        {
            if (FeatureDescriptions == null || featureDescriptions == null)
            {
                return featureDescriptions != FeatureDescriptions;
            }

            return FeatureDescriptions.Count != featureDescriptions.Count ||
                FeatureDescriptions.Where((t, i) => !t.Equals(featureDescriptions[i])).Any();
        }

        /// <summary>
        /// Delegates to FeatureConfiguration when this side has features. Otherwise it reports a
        /// change only if the other side has some.
        /// </summary>
        private bool HasFeaturesChangedRelativeTo(FeatureConfiguration offeringFeatures)
        {
            if (Features == null)
            {
                return offeringFeatures != null;
            }

            return Features.HasChangedRelativeTo(offeringFeatures);
        }

        /// <summary>
        /// Compares packages by position using Package.HasChangedRelativeTo. If either list is
        /// null, the result is unchanged only when both are null.
        /// </summary>
        private bool HasPackagesChangedRelativeTo(List<Package> packages)
        {
            if (packages == null || Packages == null)
            {
                return packages != Packages;
            }

            return Packages.Count != packages.Count ||
                Packages.Where((t, i) => t.HasChangedRelativeTo(packages[i])).Any();
        }
    }
}
