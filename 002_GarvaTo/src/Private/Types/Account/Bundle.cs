/*
 * Reads a bundle's description text from a JSON token.
 */
using GarvaTo.Commands;
using GarvaTo.Internal;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Account
{
    public class Bundle
    {
        public string BundleDescription { get; set; }

        public static Bundle FromJToken(JToken jtoken, IMusicClientSettings settings = null)
        {
            // A null token yields null rather than an empty bundle, so callers must check the
            // result.
            if (jtoken == null)
            {
                return null;
            }

            var bundle = new Bundle();

            var bundleDescription = jtoken.Value<string>("description");
            // A missing "description" key leaves BundleDescription null.
            if (bundleDescription != null)
            {
                bundle.BundleDescription = bundleDescription;
            }

            return bundle;
        }
    }
}
