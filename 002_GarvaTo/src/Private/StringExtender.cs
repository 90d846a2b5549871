/*
 * Lowercases strings with culture-independent rules, passing null through unchanged.
 */
using GarvaTo;

namespace GarvaTo.Private
{
    internal static class StringExtender
    {
        internal static string SafeToLowerInvariant(this string value)
        {
            // Extension calls on a null string land here, so null returns null without throwing.
            return value != null ? value.ToLowerInvariant() : null;
        }
    }
} 
