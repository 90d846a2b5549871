using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Internal.Parsing
{
    /// <summary>
    /// Helpers for turning reply strings into enums and JSON.
    /// </summary>
    internal static class ParseHelper
    {
        /// <summary>
        /// Parses an enum member by name, ignoring case. A null, empty or numeric string, or a
        /// name that matches no member, gives the default value.
        /// </summary>
        internal static T ParseEnumOrDefault<T>(string value, T defaultValue) where T : struct
        {
            return ParseNullableEnumOrDefault<T>(value) ?? defaultValue;
        }

        /// <summary>
        /// As ParseEnumOrDefault, but gives null when the value cannot be parsed.
        /// </summary>
        internal static T? ParseNullableEnumOrDefault<T>(string value) where T : struct
        {
            // Only names are accepted: Enum.TryParse would also take any number.
            if (string.IsNullOrWhiteSpace(value) || char.IsDigit(value.Trim()[0]) || value.Trim()[0] == '-' || value.Trim()[0] == '+')
            {
                return null;
            }

            T result;
            if (Enum.TryParse<T>(value, true, out result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Parses JSON, reading ISO 8601 date strings as UTC DateTime values.
        /// </summary>
        internal static JToken ParseWithDate(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)))
            {
                reader.DateParseHandling = DateParseHandling.DateTime;
                reader.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
                return JToken.ReadFrom(reader);
            }
        }
    }
}
