/*
 * Shared base for commands that start a mix play session. It POSTs to users/{UserId}/mix/sessions/
 * with the seeds media type and builds the query from paging, quality, offline flag and provider.
 * A 200 JSON reply is parsed into a PlaySessionResponse. Derived classes supply BuildRequestBody
 * and read Options through its protected getter. It parallels StartAdsPlaySessionCommandBase but
 * has no preview mode.
 */
using GarvaTo.Commands;
using GarvaTo.Private.Types.Radio;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Net.Http;

namespace GarvaTo.Private.Commands.Radio
{
    internal class StartPlaySessionCommandBase : JsonMusicClientCommand<Response<PlaySessionResponse>>
    {
        internal const string ExpectedRequestContentType = "application/vnd.nokia.ent.playsessionseeds+json";

        public SoundQuality? Quality { private get; set; }
        /// <summary>
        /// Left null, the offline parameter is not sent at all.
        /// </summary>
        public bool? IsOffline { private get; set; }
        public string Provider { private get; set; }
        public PlaySessionOptions Options { protected get; set; }

        internal override string ContentType
        {
            get
            {
                return ExpectedRequestContentType;
            }
        }

        internal override HttpMethod HttpMethod
        {
            get
            {
                return HttpMethod.Post;
            }
        }

        internal override void AppendUriPath(System.Text.StringBuilder uri)
        {
            // No session id is appended because the POST creates a new session under the user.
            uri.AppendFormat("users/{0}/mix/sessions/", UserId);
        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            List<KeyValuePair<string, string>> qsParams = GetPagingParams();

            if (Quality != null)
            {
                qsParams.AddRange(((SoundQuality)Quality).ToServiceQueryString());
            }

            if (IsOffline != null)
            {
                // Lower-cased so the query reads offline=true or offline=false rather than True or
                // False.
                qsParams.Add(new KeyValuePair<string, string>("offline", ((bool)IsOffline).ToString().ToLowerInvariant()));
            }

            // Whitespace-only providers are treated like missing ones and omitted.
            if (!string.IsNullOrWhiteSpace(Provider))
            {
                qsParams.Add(new KeyValuePair<string, string>("provider", Provider));
            }

            return qsParams;
        }

        internal override Response<PlaySessionResponse> HandleRawResponse(Response<JObject> rawResponse)
        {
            // All three conditions must hold for a parsed result. Otherwise the reply goes to the
            // shared error handler, which builds the failed response.
            if (rawResponse.Succeeded
                && rawResponse.StatusCode == System.Net.HttpStatusCode.OK
                && IsValidContentType(rawResponse))
            {
                return new Response<PlaySessionResponse>(rawResponse.StatusCode, PlaySessionResponse.FromJToken(rawResponse.Result, ClientSettings), RequestId);
            }

            return ItemErrorResponseHandler(rawResponse);
        }
    }
}
