/*
 * Helpers that append string key/value pairs to a list, such as request parameters. The
 * AddIfNotNull overloads skip a null value so that the key is left out entirely, and duplicate
 * keys are kept because the target is a list.
 */
using System.Collections.Generic;

namespace GarvaTo.Private.Internal
{
    internal static class DictionaryExtender
    {
        public static void AddIfNotNull(this List<KeyValuePair<string, string>> pairs, string key, string value)
        {
            if (value != null)
            {
                Add(pairs, key, value);
            }
        }

        public static void Add(this List<KeyValuePair<string, string>> pairs, string key, string value)
        {
            pairs.Add(new KeyValuePair<string, string>(key, value));
        }

        /// <summary>
        /// For example, 5 is appended as the pair (key, "5"), while a null int? adds nothing.
        /// </summary>
        public static void AddIfNotNull(this List<KeyValuePair<string, string>> pairs, string key, int? value)
        {
            if (value != null)
            {
                Add(pairs, key, value.ToString());
            }
        }
    }
}
