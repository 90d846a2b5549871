/*
 * Returns a command's RawUri untouched when it has one. Otherwise it concatenates the URI pieces
 * in a fixed order, with the country code lowercased and each query key and value escaped.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GarvaTo.Commands;

namespace GarvaTo.Internal.Request
{
    /// <summary>
    /// Builds a command's request URI: base, version, country, path, client id and query.
    /// </summary>
    public class ApiUriBuilder : IApiUriBuilder
    {
        public Uri BuildUri(MusicClientCommand command, IMusicClientSettings settings, List<KeyValuePair<string, string>> queryParams)
        {
            if (command.RawUri != null)
            {
                return command.RawUri;
            }

            var url = new StringBuilder(command.BaseApiUri);
            url.Append(command.BaseApiVersion);
            // The country segment is skipped for commands that want a blank territory, even when
            // they require a country code.
            if (command.RequiresCountryCode && !command.UseBlankTerritory)
            {
                this.AddCountryCode(url, command, settings.CountryCode);
            }

            command.AppendUriPath(url);
            if (command.IncludeRequiredQueryParameters)
            {
                this.AddAuthorisationParams(url, settings);
            }

            if (queryParams != null)
            {
                foreach (var pair in queryParams)
                {
                    // Each pair picks '?' or '&' by rescanning the URL built so far, so after the
                    // token parameter the first pair gets '&': path /x with token a and pair k=v
                    // gives /x?token=a&k=v. A null value becomes empty.
                    url.Append(url.ToString().Contains('?') ? '&' : '?');
                    url.Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(pair.Value ?? string.Empty));
                }
            }

            return new Uri(url.ToString());
        }

        protected virtual void AddAuthorisationParams(StringBuilder url, IMusicClientSettings settings)
        {
            // Always starts with '?', whatever AppendUriPath wrote before it.
            url.AppendFormat("?token={0}", Uri.EscapeDataString(settings.ClientId ?? string.Empty));
        }

        protected virtual void AddCountryCode(StringBuilder url, MusicClientCommand command, string countryCode)
        {
            if (!string.IsNullOrEmpty(countryCode))
            {
                // A null or empty code adds nothing; "GB" becomes "gb/".
                url.Append(countryCode.ToLowerInvariant()).Append('/');
            }
        }
    }
}
