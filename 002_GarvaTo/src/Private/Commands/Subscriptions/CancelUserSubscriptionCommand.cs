/*
 * Cancels a user's subscription with a DELETE to users/{UserId}/subscriptions/{SubscriptionId} on
 * API version 2.x, and reads the reply as raw text. Both ids are checked before the path is built.
 * Only a 204 No Content reply with a non-null body string counts as success; anything else goes to
 * the shared error handler.
 */
using GarvaTo.Commands;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Text;

namespace GarvaTo.Private.Commands.Subscriptions
{
    internal class CancelUserSubscriptionCommand : RawMusicClientCommand<Response<string>>
    {
        internal const string ApiVersion = "2.x/";

        public string SubscriptionId { get; set; }
        internal override HttpMethod HttpMethod
        {
            get
            {
                return HttpMethod.Delete;
            }
        }

        internal override string BaseApiVersion
        {
            get
            {
                return ApiVersion;
            }
        }

        /// <summary>
        /// No country code is required; the subscription is addressed by its ids alone.
        /// </summary>
        internal override bool RequiresCountryCode
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// UserId is checked first, so when both ids are missing the exception names UserId.
        /// </summary>
        internal override void AppendUriPath(StringBuilder uri)
        {
            if (string.IsNullOrEmpty(UserId))
            {
                throw new ArgumentException("UserId must be set.");
            }

            if (string.IsNullOrEmpty(SubscriptionId))
            {
                throw new ArgumentException("SubscriptionId must be set.");
            }

            uri.AppendFormat(CultureInfo.InvariantCulture, "users/{0}/subscriptions/{1}", UserId, SubscriptionId);
        }

        internal override Response<string> HandleRawResponse(Response<string> rawResponse)
        {
            // Success requires exactly 204, so even a 200 reply is routed to the error handler.
            // The raw text is passed through unchanged.
            if (rawResponse.Succeeded && rawResponse.StatusCode == System.Net.HttpStatusCode.NoContent && rawResponse.Result != null)
            {
                return new Response<string>(rawResponse.StatusCode, rawResponse.Result, RequestId);
            }

            return ItemErrorResponseHandler(rawResponse);
        }
    }
}
