/*
 * Parses a subscriptions token into its offerings list and optional upsells.
 */
using GarvaTo.Commands;
using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace GarvaTo.Private.Types.Account
{
    public class Subscriptions
    {
        public List<Offering> Offerings { get; set; }
        public Upsells Upsells { get; set; }

        public static Subscriptions FromJToken(JToken token, IMusicClientSettings settings = null)
        {
            // Upsells is null when the "upsells" key is absent.
            var upsells = token.SelectToken("upsells");
            // Offerings are sorted by Order ascending; OrderBy is stable, so equal values keep
            // their JSON order.
            return new Subscriptions
            {
                Offerings = ParseNamedList(token, Offering.FromJToken, "offerings").OrderBy(x => x.Order).ToList(),
                Upsells = upsells == null ? null : Upsells.FromJToken(upsells)
            };
        }

        /// <summary>
        /// Reads the list under the given key, "items" by default, through
        /// NamedItemListJsonProcessor, converting each element with converter.
        /// </summary>
        internal static List<T> ParseNamedList<T>(JToken token, MusicClientCommand.JTokenConversionDelegate<T> converter, string name = "items", IMusicClientSettings settings = null)
        {
            return new NamedItemListJsonProcessor().ParseList(token, name, converter, settings);
        }
    }
}
