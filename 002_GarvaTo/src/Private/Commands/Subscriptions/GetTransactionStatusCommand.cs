/*
 * Reports a user's transaction status by sending a HEAD to
 * users/{UserId}/transactions/{TransactionId} and mapping the status code to a bool. A 200 yields
 * true and a 202 yields false. Every other status, even a successful one, goes to the shared error
 * handler.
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
    internal sealed class GetTransactionStatusCommand : RawMusicClientCommand<Response<bool>>
    {
        public string TransactionId { get; set; }

        internal override HttpMethod HttpMethod
        {
            get
            {
                // A HEAD reply has no body, so the result rests on the status code alone.
                return HttpMethod.Head;
            }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            if (string.IsNullOrEmpty(UserId))
            {
                throw new ArgumentException("UserId must be set.");
            }

            if (string.IsNullOrEmpty(TransactionId))
            {
                throw new ArgumentException("TransactionId must be set.");
            }

            uri.AppendFormat(CultureInfo.InvariantCulture, "users/{0}/transactions/{1}", UserId, TransactionId);
        }

        internal override Response<bool> HandleRawResponse(Response<string> rawResponse)
        {
            if (rawResponse.Succeeded)
            {
                // Codes other than 200 and 202 fall out of the switch; for example, a successful
                // 204 still reaches the error handler.
                switch (rawResponse.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return new Response<bool>(rawResponse.StatusCode, true, RequestId);
                    case HttpStatusCode.Accepted:
                        return new Response<bool>(rawResponse.StatusCode, false, RequestId);
                }
            }

            return ItemErrorResponseHandler(rawResponse);
        }
    }
}
