using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Account
{
    /// <summary>
    /// The offerings that lift one limit of the user's subscription.
    /// </summary>
    public class Upsell
    {
        public List<string> OfferingIds { get; set; }

        /// <summary>
        /// Reads the "offerings" array of ids; a null token gives null.
        /// </summary>
        public static Upsell FromJToken(JToken token)
        {
            if (token == null)
            {
                return null;
            }

            return new Upsell
            {
                OfferingIds = token.Values<string>().ToList()
            };
        }
    }
}
