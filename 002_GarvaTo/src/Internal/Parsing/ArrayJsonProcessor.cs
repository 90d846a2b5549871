using System.Collections.Generic;
using GarvaTo.Commands;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Internal.Parsing
{
    /// <summary>
    /// Parses a JSON array whose elements are the list items.
    /// </summary>
    internal sealed class ArrayJsonProcessor : IJsonProcessor
    {
        /// <summary>
        /// The list name is not used: the token itself is the array. A missing token gives an
        /// empty list, and entries the converter returns as null are dropped.
        /// </summary>
        public List<T> ParseList<T>(JToken rawJson, string listName, MusicClientCommand.JTokenConversionDelegate<T> converter, IMusicClientSettings settings = null)
        {
            var list = new List<T>();
            if (rawJson is JArray items)
            {
                foreach (JToken item in items)
                {
                    var entry = converter(item, settings);
                    if (entry != null)
                    {
                        list.Add(entry);
                    }
                }
            }

            return list;
        }
    }
}
