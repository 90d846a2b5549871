/*
 * Reads an account credit balance and currency from JSON and gives null when the token is absent,
 * so SubscriptionResponse can assign the result directly.
 */
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Account
{
    public class Credit
    {
        public decimal Balance { get; set; }
        public string Currency { get; set; }

        internal static Credit FromJToken(JToken token)
        {
            return token == null ? null : new Credit
            {
                Balance = token.Value<decimal>("balance"),
                Currency = token.Value<string>("currency"),
            };
        }
    }
}
