using System.Collections.Generic;
using GarvaTo.Commands;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Internal.Parsing
{
    /// <summary>
    /// This class defines the json processing.
    /// </summary>
    internal interface IJsonProcessor
    {
        /// <summary>
		/// This method parses a list into an array of objects.
		/// </summary>.
		/// <param name="rawJson">This is the raw Json content.</param>
        /// <param name="listName">The List text from the command</param>
		/// <param name="converter">This is the delegate used to convert the Json to an object.</param>
        /// <param name="settings">The settings used to pass down extra info like the language represenation.</param>
        /// <returns>An array of objects.</returns>
        List<T> ParseList<T>(JToken rawJson, string listName, MusicClientCommand.JTokenConversionDelegate<T> converter, IMusicClientSettings settings);
    }
}
