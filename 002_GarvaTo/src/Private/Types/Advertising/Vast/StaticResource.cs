/*
 * Reads a static creative resource: its creative type and the URL from the "value" key.
 */
using Newtonsoft.Json.Linq;
using System;

namespace GarvaTo.Private.Types.Advertising.Vast
{
    public class StaticResource
    {
        private StaticResource() { }

        public string CreativeType { get; private set; }
        public Uri Url { get; private set; }

        public static StaticResource FromJToken(JToken resource)
        {
            // A null token gives null; a missing "value" leaves Url null, and a present one must
            // be an absolute URI.
            if (resource == null)
            {
                return null;
            }

            var url = resource.Value<string>("value");

            return new StaticResource
            {
                CreativeType = resource.Value<string>("creativetype"),
                Url = url == null ? null : new Uri(url, UriKind.Absolute)
            };
        }
    }
}
