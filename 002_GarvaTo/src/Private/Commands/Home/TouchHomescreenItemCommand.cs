/*
 * Tells the service that one homescreen item was touched, with a PUT to the homescreen path. The
 * compact JSON body names ItemId, and the territory from the client settings is sent as a query
 * parameter. The reply is the updated homescreen: a succeeded 200 becomes a HomeResponse together
 * with the raw body, and everything else goes to the shared item error handler. ItemId should be
 * set before the body is built, since it is written into the body as it stands.
 */
using System.Text;
using System.Net;
using System.Net.Http;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using GarvaTo.Commands;
using GarvaTo.Private.Types.Home;

namespace GarvaTo.Private.Commands.Home
{
    /// <summary>
    /// Touches an item on the user's Homescreen.
    /// </summary>
    internal sealed class TouchHomescreenItemCommand : JsonMusicClientCommand<Response<HomeResponse>>
    {
        /// <summary>
        /// The ID of the item to touch.
        /// </summary>
        internal string ItemId
        {
            get;
            set;
        }

        internal override bool ReturnResponseBodyToCaller
        {
            get
            {
                return true;
            }
        }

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
                // PUT rather than GET, so the request carries the body from BuildRequestBody,
                // labelled with ContentTypeJson.
                return HttpMethod.Put;
            }
        }

        internal override string ContentType
        {
            get
            {
                return ContentTypeJson;
            }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            uri.AppendFormat("homescreen");
        }

        internal override System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> BuildQueryStringParams()
        {
            var queryString = base.BuildQueryStringParams();
            queryString.Add(new System.Collections.Generic.KeyValuePair<string, string>("territory", ClientSettings.CountryCode));

            return queryString;
        }

        /// <summary>
        /// Produces {"touched":"&lt;ItemId&gt;"} with no whitespace, through Formatting.None.
        /// </summary>
        internal override string BuildRequestBody()
        {
            var body = new JObject();
            body.Add("touched", ItemId);

            return body.ToString(Formatting.None);
        }

        internal override Response<HomeResponse> HandleRawResponse(Response<JObject> rawResponse)
        {
            // Same acceptance rule as the homescreen fetch: only a succeeded 200 is parsed into a
            // HomeResponse.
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
