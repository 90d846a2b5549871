/*
 * Holds a list of premium offerings, or an error message in its place, parsed from one JSON slot.
 * It lets callers find an offering by subscription type and free-trial state. HasChangedRelativeTo
 * reports whether this list differs from another copy, matching offerings by Id.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Account
{
    public sealed class PremiumOfferings
    {
        public PremiumOfferings()
        {
            Offerings = new List<PremiumOffering>();
        }

        public string ErrorMessage { get; set; }

        public bool HasError { get; set; }

        public List<PremiumOffering> Offerings { get; set; }

        public static PremiumOfferings FromJToken(JToken slot)
        {
            var offerings = new PremiumOfferings();
            // A non-empty "error" value sets HasError and skips the items, which leaves Offerings
            // empty.
            offerings.ErrorMessage = slot.Value<string>("error");
            offerings.HasError = !string.IsNullOrEmpty(offerings.ErrorMessage);

            if (!offerings.HasError)
            {
                var items = slot.Value<JArray>("items");
                if (items != null && items.HasValues)
                {
                    offerings.Offerings.AddRange(items.Select(token => PremiumOffering.FromJToken(token, null)));
                }
            }

            return offerings;
        }

        public bool HasChangedRelativeTo(PremiumOfferings clientOfferings)
        {
            if (clientOfferings == null)
            {
                return true;
            }

            // Different counts count as changed without comparing individual offerings.
            if (Offerings.Count != clientOfferings.Offerings.Count)
            {
                return true;
            }

            // Each own offering is looked up by Id in the other list; if Ids repeat, only the
            // first match is used. The result is true as soon as one has no match or differs from
            // its match.
            return Offerings
                .Select(offering => new
                {
                    offering,
                    matchingOffering = clientOfferings.Offerings.FirstOrDefault(x => x.Id == offering.Id)
                })
                .Where(pair => pair.matchingOffering == null || pair.offering.HasChangedRelativeTo(pair.matchingOffering))
                .Select(pair => pair.offering)
                .Any();
        }

        /// <summary>
        /// FreeTrial must match exactly, and it defaults to false, so a call without the flag only
        /// finds paid offerings.
        /// </summary>
        public PremiumOffering GetPremiumOfferingOfType(SubscriptionType subscriptionType, bool freeTrial = false)
        {
            return Offerings.FirstOrDefault(x => x.Type == subscriptionType && x.FreeTrial == freeTrial);
        }

        /// <summary>
        /// A paid offering of the type is preferred, and a free-trial one is used only if no paid
        /// one exists; null if neither exists.
        /// </summary>
        public PremiumOffering GetAnyPremiumOfferingOfType(SubscriptionType subscriptionType)
        {
            var offering = Offerings.FirstOrDefault(x => x.Type == subscriptionType && !x.FreeTrial);
            if (offering == null)
            {
                offering = Offerings.FirstOrDefault(x => x.Type == subscriptionType && x.FreeTrial);
            }

            return offering;
        }
    }
}
