/*
 * Turns one JSON item into an Artist or a Product according to its "type" field, and logs and
 * returns null for any other type.
 */
using Newtonsoft.Json.Linq;
using GarvaTo.Types;

namespace GarvaTo.Private.Internal
{
    using GarvaTo.Internal;

    internal static class MusicItemParser
    {
        internal static MusicItem CreateItem(JToken item, IMusicClientSettings settings = null)
        {
            switch (item.Value<string>("type"))
            {
                case "musicartist":
                    return Artist.FromJToken(item, settings);
                case "musiccollection":
                case "musictrack":
                    return Product.FromJToken(item, settings);
                // Unknown types give null, which PropertyListJsonProcessor.ParseList drops when
                // this method is its converter.
                default:
                    DebugLogger.Instance.WriteLog("Unparsable item in collection response: {0}", item.ToString(Newtonsoft.Json.Formatting.None));
                    return null;
            }
        }
    }
}
