using System;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Internal.Parsing
{
    /// <summary>
    /// Value readers for JSON reply objects.
    /// </summary>
    internal static class JTokenExtensions
    {
        /// <summary>
        /// Reads a date as the local time written in the JSON (any offset is dropped, not
        /// converted). Returns false when the key is missing or its value is not a date.
        /// </summary>
        internal static bool TryParseLocalDateValue(this JToken token, string key, out DateTime value)
        {
            value = DateTime.MinValue;
            JToken dateToken = token[key];
            if (dateToken == null)
            {
                return false;
            }

            // The reply may already have been read with date parsing on.
            if (dateToken.Type == JTokenType.Date)
            {
                object date = ((JValue)dateToken).Value;
                value = date is DateTimeOffset ? ((DateTimeOffset)date).DateTime : (DateTime)date;
                return true;
            }

            DateTimeOffset parsed;
            if (dateToken.Type == JTokenType.String
                && DateTimeOffset.TryParse((string)dateToken, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out parsed))
            {
                value = parsed.DateTime;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads a string value as a Uri of the given kind; a missing value or one that is not such
        /// a Uri gives null.
        /// </summary>
        internal static Uri ValueAsUri(this JToken token, string key, UriKind kind)
        {
            string value = token.Value<string>(key);
            Uri uri;
            if (!string.IsNullOrEmpty(value) && Uri.TryCreate(value, kind, out uri))
            {
                return uri;
            }

            return null;
        }
    }
}
