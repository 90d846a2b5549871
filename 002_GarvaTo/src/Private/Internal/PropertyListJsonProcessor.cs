/*
 * Builds a typed list from a JSON object whose properties are the entries. Each property, name
 * included, goes to the converter, and only non-null results are kept.
 */
using System.Collections.Generic;
using GarvaTo.Commands;
using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Internal
{
    internal sealed class PropertyListJsonProcessor : IJsonProcessor
    {
        public List<T> ParseList<T>(JToken rawJson, string listName, MusicClientCommand.JTokenConversionDelegate<T> converter, IMusicClientSettings settings)
        {
            var list = new List<T>();
            // Each child is cast to JProperty, so rawJson is expected to be an object rather than
            // an array.
            foreach (JProperty item in rawJson.Values<JToken>())
            {
                var entry = converter(item, settings);

                if (entry != null)
                {
                    list.Add(entry);
                }
            }
            return list;
        }
    }
}
