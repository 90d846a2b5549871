/*
 * Fetches the homescreen with a GET to the homescreen path, sending the client's country as a
 * territory query parameter and, when the request has one, a timestamp. A succeeded 200 reply is
 * parsed into a HomeResponse, and the raw response body is kept alongside it. Any other outcome
 * goes to the shared item error handler. Request must be set before the query parameters are
 * built, because its Timestamp is read there.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Text;

using Newtonsoft.Json.Linq;

using GarvaTo.Commands;
using GarvaTo.Private.Commands;
using GarvaTo.Private.Types.Home;

namespace GarvaTo.Private.Commands.Home
{
    /// <summary>
    /// Used when retrieving the Homescreen for a user.
    /// </summary>
    internal sealed class GetHomescreenCommand : JsonMusicClientCommand<Response<HomeResponse>>
    {
        /// <summary>
        /// Gets or sets the request.
        /// </summary>
        internal HomeRequest Request
        {
            get;
            set;
        }

        /// <summary>
        /// Set to true; the success path in HandleRawResponse passes rawResponse.RawResponse on as
        /// the responseBody of the result.
        /// </summary>
        internal override bool ReturnResponseBodyToCaller
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns false, yet BuildQueryStringParams still adds territory from
        /// ClientSettings.CountryCode.
        /// </summary>
        internal override bool RequiresCountryCode
        {
            get
            {
                return false;
            }
        }

        internal override HttpMethod HttpMethod
        {
            get
            {
                return HttpMethod.Get;
            }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            uri.AppendFormat("homescreen");
        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            var queryString = base.BuildQueryStringParams();
            queryString.Add(new KeyValuePair<string, string>("territory", ClientSettings.CountryCode));
            // A null Request throws here. The format writes Z as a literal and does not convert
            // the value to UTC, so a time of 15:05:09.120 becomes ...T15:05:09.120Z.
            if (Request.Timestamp.HasValue)
            {
                queryString.Add(new KeyValuePair<string, string>("timestamp", string.Format(
                    CultureInfo.InvariantCulture, "{0:yyyy-MM-ddTHH:mm:ss.fffZ}", Request.Timestamp.Value)));
            }

            return queryString;
        }

        internal override Response<HomeResponse> HandleRawResponse(Response<JObject> rawResponse)
        {
            // Only a succeeded 200 parses the body; other codes, including other 2xx codes, fall
            // through to ItemErrorResponseHandler.
            if (rawResponse.Succeeded && rawResponse.StatusCode != null && rawResponse.StatusCode == HttpStatusCode.OK)
            {
                return new Response<HomeResponse>(
                    rawResponse.StatusCode,
                    HomeResponse.FromJToken(rawResponse.Result, ClientSettings),
                    RequestId,
                    responseBody: rawResponse.RawResponse);
            }

            return ItemErrorResponseHandler<HomeResponse>(rawResponse);
        }
    }
}
