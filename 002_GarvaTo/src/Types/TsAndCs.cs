using System;
using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Types
{
    /// <summary>
    /// The current terms and conditions.
    /// </summary>
    public class TsAndCs
    {
        /// <summary>
        /// The version of the terms and conditions.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Where the terms and conditions can be read.
        /// </summary>
        public Uri Url { get; set; }

        /// <summary>
        /// Reads "version" and "url"; a url that is not absolute reads as null.
        /// </summary>
        internal static TsAndCs FromJToken(JToken item, IMusicClientSettings settings)
        {
            return new TsAndCs
            {
                Version = item.Value<string>("version"),
                Url = item.ValueAsUri("url", UriKind.Absolute)
            };
        }
    }
}
