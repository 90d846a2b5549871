using System;
using System.Linq;

namespace GarvaTo.Types
{
    /// <summary>
    /// Turns scopes into the value of a "scope" request parameter.
    /// </summary>
    internal static class ScopeExtensions
    {
        /// <summary>
        /// The names of the set flags, lower case and space-separated, in flag order; None gives
        /// an empty string.
        /// </summary>
        internal static string AsStringParam(this Scope scope)
        {
            return string.Join(" ", Enum.GetValues(typeof(Scope)).Cast<Scope>()
                .Where(flag => flag != Scope.None && scope.HasFlag(flag))
                .Select(flag => flag.ToString().ToLowerInvariant()));
        }
    }
}
