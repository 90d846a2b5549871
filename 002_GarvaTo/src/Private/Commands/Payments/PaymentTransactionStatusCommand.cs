/*
 * Reads the state of a payment transaction with a HEAD request to payments/transactions/{id}, so
 * only the status code carries meaning. A succeeded reply with 200, 202, 404 or 409 maps to
 * completed, in progress, not found and failed. Any other code, or a request that did not succeed,
 * goes to the item error handler.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;

using GarvaTo.Commands;
using GarvaTo.Private.Types.Payments;

namespace GarvaTo.Private.Commands.Payments
{
    /// <summary>
    /// Gets the status of an existing payment transaction.
    /// </summary>
    internal sealed class PaymentTransactionStatusCommand : RawMusicClientCommand<Response<TransactionStatus>>
    {
        /// <summary>
        /// The ID of the transaction to get the status of.
        /// </summary>
        public string TransactionId
        {
            get;
            set;
        }

        internal override HttpMethod HttpMethod
        {
            get
            {
                // HEAD returns no body; HandleRawResponse reads nothing but the status code.
                return HttpMethod.Head;
            }
        }

        internal override bool RequiresCountryCode
        {
            get
            {
                return false;
            }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            // A null or empty id would leave the path ending in transactions/, so it is rejected
            // before any request is made.
            if (string.IsNullOrEmpty(TransactionId))
            {
                throw new ArgumentException("TransactionId must be set.");
            }

            uri.AppendFormat("payments/transactions/{0}", TransactionId);
        }

        internal override Response<TransactionStatus> HandleRawResponse(Response<string> rawResponse)
        {
            if (rawResponse.Succeeded)
            {
                switch (rawResponse.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return new Response<TransactionStatus>(rawResponse.StatusCode, TransactionStatus.CompletedSuccessfully, RequestId);
                    case HttpStatusCode.Accepted:
                        return new Response<TransactionStatus>(rawResponse.StatusCode, TransactionStatus.InProgress, RequestId);
                    // A 404 is a normal outcome here and is reported as NotFound rather than as an
                    // error.
                    case HttpStatusCode.NotFound:
                        return new Response<TransactionStatus>(rawResponse.StatusCode, TransactionStatus.NotFound, RequestId);
                    case HttpStatusCode.Conflict:
                        return new Response<TransactionStatus>(rawResponse.StatusCode, TransactionStatus.TransactionFailed, RequestId);
                }
            }

            return ItemErrorResponseHandler<TransactionStatus>(rawResponse);
        }
    }
}
