/*
 * Fetches a user's subscriptions from users/{UserId}/subscriptions/, optionally filtered by device
 * id and optionally across all territories. HandleRawResponse parses a 200 reply with a valid
 * content type into a SubscriptionResponse. A 404 with a valid content type becomes an empty
 * SubscriptionResponse, so that case yields a result object instead of an error.
 */
using GarvaTo.Commands;
using GarvaTo.Private.Types.Account;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;

namespace GarvaTo.Private.Commands.Subscriptions
{
    internal sealed class GetUserSubscriptionsCommand : JsonMusicClientCommand<Response<SubscriptionResponse>>
    {
        public bool AllTerritories { get; set; }
        public string DeviceId { get; set; }

        /// <summary>
        /// AllTerritories reaches the base class only through this override; the base decides how a
        /// blank territory changes the request.
        /// </summary>
        internal override bool UseBlankTerritory
        {
            get { return AllTerritories; }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            if (string.IsNullOrEmpty(UserId))
            {
                throw new ArgumentException("UserId must be set.");
            }

            uri.AppendFormat(CultureInfo.InvariantCulture, "users/{0}/subscriptions/", UserId);
        }

        /// <summary>
        /// Returns null rather than an empty list when DeviceId is null or empty, so no query pairs
        /// are supplied.
        /// </summary>
        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            if (!string.IsNullOrEmpty(DeviceId))
            {
                var qsParams = new List<KeyValuePair<string, string>>();
                qsParams.Add(new KeyValuePair<string, string>("deviceid", DeviceId));
                return qsParams;
            }
            else
            {
                return null;
            }
        }

        internal override Response<SubscriptionResponse> HandleRawResponse(Response<JObject> rawResponse)
        {
            if (rawResponse.Succeeded)
            {
                // StatusCode is nullable; a reply without one skips the switch and goes to the
                // error handler.
                if (rawResponse.StatusCode != null)
                {
                    switch (rawResponse.StatusCode.Value)
                    {
                        case HttpStatusCode.OK:
                            if (IsValidContentType(rawResponse))
                            {
                                return new Response<SubscriptionResponse>(rawResponse.StatusCode, SubscriptionResponse.FromJToken(rawResponse.Result, ClientSettings), RequestId);
                            }
                            // A wrong content type breaks out to the error handler even on 200.
                            break;
                        case HttpStatusCode.NotFound:
                            if (IsValidContentType(rawResponse))
                            {
                                // The 404 case returns a fresh, empty SubscriptionResponse with
                                // the 404 status kept on the response.
                                return new Response<SubscriptionResponse>(rawResponse.StatusCode, new SubscriptionResponse(), RequestId);
                            }
                            break;
                    }
                }
            }

            // Reached for failed replies, any status other than 200 or 404, or a bad content type.
            return ItemErrorResponseHandler(rawResponse);
        }
    }
}
