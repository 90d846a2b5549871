/*
 * Reads one feature line's text and bold flag from a JSON token.
 */
using GarvaTo.Commands;
using GarvaTo.Internal;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Account
{
    public class FeatureDescription
    {
        public bool IsBold { get; set; }
        public string Text { get; set; }

        public static FeatureDescription FromJToken(JToken jtoken, IMusicClientSettings settings = null)
        {
            // A null token returns null; a missing "bold" key reads as false and a missing "text"
            // key as null.
            if (jtoken == null)
            {
                return null;
            }

            return new FeatureDescription()
            {
                IsBold = jtoken.Value<bool>("bold"),
                Text = jtoken.Value<string>("text")
            };
        }
    }
}
