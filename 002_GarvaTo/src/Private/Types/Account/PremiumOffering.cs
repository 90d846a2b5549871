/*
 * Holds one purchasable premium offering parsed from a JSON item, including its price, features,
 * type and membership length. HasChangedRelativeTo compares two offerings field by field so
 * callers can tell whether a refreshed list differs from one already held.
 */
using System;
using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using GarvaTo.Private.Types.Config;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Account
{
    public sealed class PremiumOffering
    {
        public bool FreeTrial { get; set; }

        public SubscriptionType Type { get; set; }

        public string Id { get; set; }

        public FeatureConfiguration Features { get; set; }

        public int MembershipDays { get; set; }

        public string PriceCurrency { get; set; }

        public double PriceValue { get; set; }

        public string PriceFormattedValue { get; set; }

        public bool Repeats { get; set; }

        public string ProductName { get; set; }

        public string Description { get; set; }

        public static PremiumOffering FromJToken(JToken jtoken, IMusicClientSettings settings = null)
        {
            var offering = new PremiumOffering
            {
                Features = FeatureConfiguration.FromJToken(jtoken.SelectToken("features")),
                Id = jtoken.Value<string>("id")
            };

            // Setting Type this way, a missing or unrecognised "type" string gives
            // SubscriptionType.Unknown rather than an exception.
            offering.Type = ParseHelper.ParseEnumOrDefault(jtoken.Value<string>("type"), SubscriptionType.Unknown);
            offering.FreeTrial = jtoken.Value<bool>("freetrial");

            // Without a "price" object, PriceValue is 0 and the currency and formatted price are
            // null.
            var price = jtoken.SelectToken("price");
            offering.PriceValue = price != null ? price.Value<double>("value") : 0d;
            offering.PriceCurrency = price != null ? price.Value<string>("valueunit") : null;
            offering.PriceFormattedValue = price != null ? price.Value<string>("formattedprice") : null;

            offering.Description = jtoken.Value<string>("description");
            offering.ProductName = jtoken.Value<string>("productname");
            // MembershipDays stays 0 unless a non-empty membership string is found and converted
            // below.
            offering.MembershipDays = 0;

            // A missing "duration" leaves Repeats false, then reading "membership" from the null
            // token throws; the catch swallows any failure here, so parsing never fails because of
            // duration and MembershipDays keeps 0.
            try
            {
                var duration = jtoken.SelectToken("duration");
                offering.Repeats = duration != null && duration.Value<bool>("repeats");

                var membership = duration.Value<string>("membership");
                if (!string.IsNullOrEmpty(membership))
                {
                    var now = DateTime.UtcNow;
                    // The membership string is added to the current UTC time and the difference is
                    // measured in days, rounded up; a span of 30.2 days becomes 31.
                    var span = DateTimeExtensions.Add(now, membership) - now;
                    offering.MembershipDays = (int)Math.Ceiling(span.TotalDays);
                }
            }
            catch (Exception)
            {
            }

            return offering;
        }

        public bool HasChangedRelativeTo(PremiumOffering offering)
        {
            if (offering == null)
            {
                return true;
            }

            // Description, ProductName and PriceFormattedValue are not compared, so offerings that
            // differ only in those fields count as unchanged.
            return HasFeaturesChangedRelativeTo(offering.Features)
                || Id != offering.Id
                || Type != offering.Type
                || FreeTrial != offering.FreeTrial
                || Repeats != offering.Repeats
                || MembershipDays != offering.MembershipDays
                || PriceValue != offering.PriceValue
                || PriceCurrency != offering.PriceCurrency;
        }

        /// <summary>
        /// A null Features matches only another null; otherwise the comparison is left to
        /// FeatureConfiguration.
        /// </summary>
        private bool HasFeaturesChangedRelativeTo(FeatureConfiguration offeringFeatures)
        {
            if (Features == null)
            {
                return offeringFeatures != null;
            }

            return Features.HasChangedRelativeTo(offeringFeatures);
        }
    }
}
