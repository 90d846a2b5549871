/*
 * Completes an Apple in-app payment by posting the transaction id and receipt to a payments
 * provider path on the 1.x API. The path, query string and body are built by separate overrides,
 * and both the path and body builders check the transaction id. The JSON reply is mapped through
 * CompletePaymentResponse.FromDefaultJToken.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Private.Types.Payments;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands.Payments
{
    /// <summary>
    /// A private command to complete a payment.
    /// </summary>
    internal class CompletePaymentCommand : JsonMusicClientCommand<Response<CompletePaymentResponse>>
    {
        /// <summary>
        /// Exposed as an internal const so BaseApiVersion and other internal code share one value.
        /// </summary>
        internal const string ApiVersion = "1.x/";

        /// <summary>
        /// The client session identifier.
        /// </summary>
        public string SessionHash { get; set; }

        /// <summary>
        /// The payment provider identifier.
        /// </summary>
        public ProviderId ProviderId { get; set; }

        /// <summary>
        /// The Apple transaction identifier.
        /// </summary>
        public string ProviderTransactionId { get; set; }

        /// <summary>
        /// The encoded Apple receipt.
        /// </summary>
        public string Receipt { get; set; }

        internal override HttpMethod HttpMethod { get { return HttpMethod.Post; } }

        internal override string BaseApiVersion { get { return ApiVersion; } }

        internal override string ContentType { get { return "application/vnd.garvato.completepaymentinfo+json"; } }

        internal override bool RequiresCountryCode { get { return false; } }

        internal override void AppendUriPath(StringBuilder uri)
        {
            // Checking here fails the request while the URI is built, which can happen before the
            // body check runs.
            if (string.IsNullOrEmpty(ProviderTransactionId))
            {
                throw new ArgumentException("Provider transaction id must be set.");
            }

            // For example, a ProviderId member named Apple would produce
            // "payments/providers/apple"; ToLowerInvariant keeps this independent of the current
            // culture.
            uri.AppendFormat("payments/providers/{0}", ProviderId.ToString().ToLowerInvariant());
        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            // Starts from an empty list instead of calling base.BuildQueryStringParams, so no
            // inherited parameters are sent.
            List<KeyValuePair<string, string>> queryString = new List<KeyValuePair<string, string>>();

            // A null hash leaves the query string empty, but an empty string is still sent as
            // "sessionhash=".
            if (SessionHash != null)
            {
                KeyValuePair<string,string> param = new KeyValuePair<string,string>("sessionhash", SessionHash);
                queryString.Add(param);
            }

            return queryString;
        }

        internal override string BuildRequestBody()
        {
            if (string.IsNullOrEmpty(ProviderTransactionId))
            {
                throw new ArgumentException("Provider transaction id must be set");
            }

            if (string.IsNullOrEmpty(Receipt))
            {
                throw new ArgumentException("Receipt must be set");
            }

            JObject postDataObj = new JObject();
            postDataObj.Add(new JProperty("type", "ioscompletepayment"));
            postDataObj.Add(new JProperty("providertransactionid", ProviderTransactionId));
            postDataObj.Add(new JProperty("receipt", Receipt));

            // Uses the default ToString, which indents the JSON, unlike the Formatting.None calls
            // elsewhere; the content is the same.
            return postDataObj.ToString();
        }

        internal override Response<CompletePaymentResponse> HandleRawResponse(Response<JObject> rawResponse)
        {
            return ItemResponseHandler(rawResponse, CompletePaymentResponse.FromDefaultJToken);
        }
    }
}
