/*
 * Parses a VAST ad token into its id, ad system, creatives, error URL and impression URLs, keeping
 * a compact copy of the source JSON.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Advertising.Vast
{
    public class VastAd
    {
        public const string Type = "vast";
        public const string SupportedVersion = "2.0";

        /// <summary>
        /// Lets code build an ad holding only creatives, with the other properties null.
        /// </summary>
        internal VastAd(Creative[] creatives)
        {
            Creatives = creatives;
        }

        private VastAd() { }

        public string Id { get; private set; }
        public Creative[] Creatives { get; private set; }
        public AdSystem AdSystem { get; private set; }
        public Uri ErrorUrl { get; private set; }
        public Uri[] ImpressionUris { get; private set; }
        public string OriginalJson { get; private set; }

        public static VastAd FromJToken(JToken vastAd)
        {
            // Only a token whose "type" is exactly "vast" and whose "version" is exactly "2.0" is
            // accepted; anything else throws InvalidOperationException before any field is read.
            if (vastAd.Value<string>("type") != Type || vastAd.Value<string>("version") != SupportedVersion)
            {
                throw new InvalidOperationException("Invalid Vast ad supplied for parsing");
            }

            // The ad body is read from "ad" then "inline".
            var inlineAd = vastAd.Value<JObject>("ad")
                .Value<JObject>("inline");

            // An absent "error" leaves ErrorUrl null.
            var error = inlineAd.Value<string>("error");

            return new VastAd
            {
                Id = vastAd.Value<JObject>("ad").Value<string>("id"),
                AdSystem = AdSystem.FromJToken(inlineAd.Value<JToken>("adsystem")),
                Creatives = Creative.FromJArray(inlineAd.Value<JArray>("creatives")),
                ErrorUrl = error == null ? null :new Uri(error, UriKind.Absolute),
                ImpressionUris = inlineAd.Value<JArray>("impression").Select(token => new Uri(token.Value<string>("value"), UriKind.Absolute)).ToArray(),
                OriginalJson = vastAd.ToString(Newtonsoft.Json.Formatting.None)
            };
        }
    }
}
