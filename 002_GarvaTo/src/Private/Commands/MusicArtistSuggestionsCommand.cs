/*
 * Asks the suggestions/musicartist endpoint for artists that match a search term, capped at
 * ItemsPerPage results, and parses the items array into a list response of Artist.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands
{
    /// <summary>
    /// List artist suggestions from the Music API, for a given search term
    /// </summary>
    internal sealed class MusicArtistSuggestionsCommand : JsonMusicClientCommand<ListResponse<Artist>>
    {
        public string SearchTerm { get; set; }

        internal override void AppendUriPath(StringBuilder uri)
        {
            uri.AppendFormat("suggestions/musicartist");
        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            // The search term is checked when the query string is built, so a null or empty term
            // throws here and no query without q is ever returned.
            if (String.IsNullOrEmpty(SearchTerm))
            {
                throw new ArgumentNullException("SearchTerm", "A search term must be supplied");
            }

            var queryStringParams = new List<KeyValuePair<string, string>>();
            queryStringParams.Add(new KeyValuePair<string, string>("q", SearchTerm));
            // ItemsPerPage is formatted with the invariant culture, so the count is sent as plain
            // digits whatever the device locale.
            queryStringParams.Add(new KeyValuePair<string, string>(ParamMaxItems, ItemsPerPage.ToString(CultureInfo.InvariantCulture)));

            return queryStringParams;
        }

        internal override ListResponse<Artist> HandleRawResponse(Response<JObject> rawResponse)
        {
            return ListItemResponseHandler(rawResponse, ArrayNameItems, Artist.FromJToken);
        }
    }
}
