/*
 * Maps a subscription package token, including its nested "price" and "duration" objects, into
 * flat properties, converting the membership and grace-period duration texts into whole days.
 * HasChangedRelativeTo then compares two packages on a subset of those properties.
 */
using GarvaTo.Commands;
using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using Newtonsoft.Json.Linq;
using System;

namespace GarvaTo.Private.Types.Account
{
    public class Package
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public string PriceCurrency { get; set; }
        public double PriceValue { get; set; }
        public string PriceFormattedValue { get; set; }
        public string DurationIso { get; set; }
        public int MembershipDays { get; set; }
        public int GracePeriodDays { get; set; }
        public bool Repeats { get; set; }
        public bool CanAcquire { get; set; }

        public static Package FromJToken(JToken jtoken, IMusicClientSettings settings = null)
        {
            // A null token returns null.
            if (jtoken == null)
            {
                return null;
            }

            var package = new Package()
            {
                Id = jtoken.Value<string>("id"),
                Description = jtoken.Value<String>("description")
            };

            // When "price" is absent the value is 0 and both currency and formatted price are
            // null.
            JToken priceElement = jtoken.SelectToken("price");
            package.PriceValue = priceElement == null ? 0 : priceElement.Value<double>("value");
            package.PriceCurrency = priceElement == null ? null : priceElement.Value<string>("valueunit");
            package.PriceFormattedValue = priceElement == null ? null : priceElement.Value<string>("formattedprice");

            // Without a "duration" object, DurationIso is null, Repeats false and both day counts
            // 0.
            var durationtoken = jtoken.SelectToken("duration");

            package.DurationIso = durationtoken == null ? null : durationtoken.Value<string>("membership");
            package.Repeats = durationtoken == null ? false : durationtoken.Value<bool>("repeats");

            if( durationtoken != null)
            {
                string membershipValue = durationtoken.Value<String>("membership");
                package.MembershipDays = ParseTimespan(membershipValue);

                string gracePeriodValue = durationtoken.Value<String>("graceperiod");
                package.GracePeriodDays = ParseTimespan(gracePeriodValue);
            }
            else
            {
                package.MembershipDays = 0;
                package.GracePeriodDays = 0;
            }


            package.CanAcquire = jtoken.Value<bool>("canacquire");
            return package;
        }

        /// <summary>
        /// Reports a difference when any of Id, Repeats, MembershipDays, PriceValue, PriceCurrency
        /// or GracePeriodDays differ; Description, DurationIso, PriceFormattedValue and CanAcquire
        /// are not compared. The argument must not be null, and PriceValue uses exact double
        /// equality.
        /// </summary>
        public bool HasChangedRelativeTo(Package package)
        {
            return this.Id != package.Id
                || this.Repeats != package.Repeats
                || this.MembershipDays != package.MembershipDays
                || this.PriceValue != package.PriceValue
                || this.PriceCurrency != package.PriceCurrency
                || this.GracePeriodDays != package.GracePeriodDays;
        }

        /// <summary>
        /// Same day conversion as FreeTrial.ParseTimespan, but only ArgumentOutOfRangeException is
        /// caught and other exceptions propagate; null or empty text gives 0.
        /// </summary>
        private static int ParseTimespan(string timeSpanAsString)
        {
            int days = 0;
            try
            {
                if (!string.IsNullOrEmpty(timeSpanAsString))
                {
                    DateTime now = DateTime.UtcNow;
                    // A 36-hour span is 1.5 days and rounds up to 2.
                    days = (int)Math.Ceiling((now.Add(timeSpanAsString) - now).TotalDays);
                }
            }
            catch (ArgumentOutOfRangeException)
            {
            }
            return days;
        }
    }
}
