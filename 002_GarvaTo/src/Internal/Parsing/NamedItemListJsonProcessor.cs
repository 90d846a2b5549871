using System.Collections.Generic;
using GarvaTo.Commands;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Internal.Parsing
{
    /// <summary>
    /// Parses the array held under a named property of a JSON object.
    /// </summary>
    internal sealed class NamedItemListJsonProcessor : IJsonProcessor
    {
        /// <summary>
        /// A missing token or property gives an empty list.
        /// </summary>
        public List<T> ParseList<T>(JToken rawJson, string listName, MusicClientCommand.JTokenConversionDelegate<T> converter, IMusicClientSettings settings = null)
        {
            return new ArrayJsonProcessor().ParseList(rawJson == null ? null : rawJson[listName], null, converter, settings);
        }
    }
}
