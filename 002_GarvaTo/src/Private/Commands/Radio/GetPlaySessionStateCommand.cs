/*
 * Fetches the state of an existing mix play session from users/{UserId}/mix/sessions/{SessionId}
 * and parses a 200 JSON reply into a PlaySessionResponse. The query carries paging, optional
 * quality and step. It matches GetAdsPlaySessionStateCommand except that it has no preview mode
 * and yields the non-ad response type. UpdatePlaySessionOptionsCommand inherits this path and
 * query.
 */
using GarvaTo.Commands;
using GarvaTo.Private.Types.Radio;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Text;

namespace GarvaTo.Private.Commands.Radio
{
    internal class GetPlaySessionStateCommand : JsonMusicClientCommand<Response<PlaySessionResponse>>
    {
        public SoundQuality? Quality { private get; set; }
        /// <summary>
        /// Always written to the query, so leaving it unset sends step=0.
        /// </summary>
        public int Step { private get; set; }

        public string SessionId { private get; set; }

        /// <summary>
        /// Throws before appending if either id is null or empty, since each fills a path segment.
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
            List<KeyValuePair<string, string>> qsParams = GetPagingParams();

            // Quality is omitted entirely when null; otherwise its pairs come from
            // ToServiceQueryString.
            if (Quality != null)
            {
                qsParams.AddRange(((SoundQuality)Quality).ToServiceQueryString());
            }

            qsParams.Add(new KeyValuePair<string, string>("step", Step.ToString()));

            return qsParams;
        }

        internal override Response<PlaySessionResponse> HandleRawResponse(Response<JObject> rawResponse)
        {
            // A reply must have succeeded, be exactly 200 and have a valid content type to be
            // parsed. Everything else is routed to ItemErrorResponseHandler.
            if (rawResponse.Succeeded && rawResponse.StatusCode == HttpStatusCode.OK && IsValidContentType(rawResponse))
            {
                return new Response<PlaySessionResponse>(rawResponse.StatusCode, PlaySessionResponse.FromJToken(rawResponse.Result, ClientSettings), RequestId);
            }

            return ItemErrorResponseHandler(rawResponse);
        }
    }
}
