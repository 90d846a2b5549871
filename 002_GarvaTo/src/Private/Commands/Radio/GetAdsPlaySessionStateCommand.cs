/*
 * Fetches the state of an existing ad-supported mix play session. AppendUriPath builds
 * users/{UserId}/mix/sessions/{SessionId}, BuildQueryStringParams adds paging, preview mode,
 * quality and step, and HandleRawResponse turns a JSON reply into an AdsPlaySessionResponse.
 * Callers set the write-only properties before the request is built.
 * UpdateAdsPlaySessionOptionsCommand inherits this path and query and sends them with a PUT.
 */
using GarvaTo.Commands;
using GarvaTo.Private.Types.Radio;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using System.Net;

namespace GarvaTo.Private.Commands.Radio
{
    internal class GetAdsPlaySessionStateCommand : JsonMusicClientCommand<Response<AdsPlaySessionResponse>>
    {
        public SoundQuality? Quality { private get; set; }
        /// <summary>
        /// Always sent as the step parameter, so an unset Step goes out as step=0.
        /// </summary>
        public int Step { private get; set; }
        public string SessionId { private get; set; }
        public bool IsPreview { private get; set; }

        /// <summary>
        /// Both ids become path segments, so each is checked and an InvalidOperationException is
        /// thrown before anything is appended to the builder.
        /// </summary>
        internal override void AppendUriPath(StringBuilder uri)
        {
            if (string.IsNullOrEmpty(UserId))
            {
                throw new InvalidOperationException("Cannot build the request URL without a valid UserId");
            }

            if (string.IsNullOrEmpty(SessionId))
            {
                throw new InvalidOperationException("Cannot build the request URL without a valid SessionId");
            }

            uri.AppendFormat(CultureInfo.InvariantCulture, "users/{0}/mix/sessions/{1}", UserId, SessionId);
        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            // Starts from the base class paging pairs and appends to that list, so the paging
            // values come first in the query.
            List<KeyValuePair<string, string>> qsParams = GetPagingParams();

            if (IsPreview)
            {
                KeyValuePair<string, string> item = new KeyValuePair<string, string>("mode", "preview");
                qsParams.Add(item);
            }

            if (Quality != null)
            {
                // The nullable is unwrapped only after the null check, and AddRange is used
                // because the extension returns a collection of pairs.
                qsParams.AddRange(((SoundQuality)Quality).ToServiceQueryString());
            }

            qsParams.Add(new KeyValuePair<string, string>("step", Step.ToString()));

            return qsParams;
        }

        internal override Response<AdsPlaySessionResponse> HandleRawResponse(Response<JObject> rawResponse)
        {
            // Only a successful 200 reply with an accepted content type is parsed. Any other reply
            // goes to the shared error handler, including other 2xx codes.
            if (rawResponse.Succeeded && rawResponse.StatusCode == HttpStatusCode.OK && IsValidContentType(rawResponse))
            {
                return new Response<AdsPlaySessionResponse>(rawResponse.StatusCode, AdsPlaySessionResponse.FromJToken(rawResponse.Result, ClientSettings), RequestId);
            }

            return ItemErrorResponseHandler(rawResponse);
        }
    }
}
