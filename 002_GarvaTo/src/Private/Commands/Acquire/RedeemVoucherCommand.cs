/*
 * Redeems a voucher code for the user in UserId by POSTing a JSON body to
 * users/{UserId}/vouchers/, then maps the reply's status code to a RedeemVoucherResponse.
 * BuildRequestBody always sends the code and the territory from ClientSettings.CountryCode, and it
 * adds outcomes, platform and force only when they are given. HandleRawResponse handles 201, 202,
 * 404 and 409 itself. Every other reply, and any of those four whose content type
 * IsValidContentType rejects, goes to ItemErrorResponseHandler.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using GarvaTo.Commands;
using Newtonsoft.Json.Linq;
using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using GarvaTo.Private.Types.Acquire;
using GarvaTo.Private.Types.Account;
using GarvaTo.Types;

namespace GarvaTo.Private.Commands.Acquire
{
    internal class RedeemVoucherCommand : JsonMusicClientCommand<Response<RedeemVoucherResponse>>
    {
        #region Constants

        /// <summary>
        /// Media types a reply may carry; ParseResponse compares a 201 reply's Content-Type with
        /// ContentTypeSubscription.
        /// </summary>
        internal const string ContentTypeForceRequired = "application/vnd.garvato.forcerequired+json";
        internal const string ContentTypeSubscription = "application/vnd.garvato.subscription+json";

        #endregion

        #region Request properties

        public string VoucherCode { get; set; }
        public Platform? Platform { get; set; }
        public bool? Force { get; set; }
        /// <summary>
        /// Null or an empty array leaves outcomes out of the body; otherwise each value is sent as
        /// its lowercased name.
        /// </summary>
        public RedeemVoucherOutcome[] Outcomes { get; set; }

        #endregion

        #region Overrides of RawMusicClientCommand

        internal override HttpMethod HttpMethod
        {
            get { return HttpMethod.Post; }
        }

        internal override string ContentType
        {
            get { return "application/vnd.garvato.voucher+json"; }
        }

        internal override bool RequiresCountryCode
        {
            get { return false; }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            if (string.IsNullOrEmpty(UserId))
            {
                throw new ArgumentException("UserId must be set.");
            }
            uri.AppendFormat("users/{0}/vouchers/", UserId);
        }

        internal override string BuildRequestBody()
        {
            if (string.IsNullOrEmpty(VoucherCode))
            {
                throw new ArgumentException("VoucherCode must be set.");
            }

            // With VoucherCode "ABC", country code "gb", Force true and nothing else set, the body
            // is {"type":"voucher","code":"ABC","territory":"gb","force":true}.
            var json = new JObject
            {
                new JProperty("type", "voucher"),
                new JProperty("code", VoucherCode),
                new JProperty("territory", this.ClientSettings.CountryCode)
            };

            if (Outcomes != null && Outcomes.Length > 0)
            {
                 json.Add("outcomes",
                     new JArray(Outcomes.Select(o => o.ToString().ToLowerInvariant())));
            }
            if (Platform.HasValue)
            {
                json.Add("platform", Platform.Value.ToString().ToLowerInvariant());
            }
            if (Force.HasValue)
            {
                json.Add("force", Force);
            }
            return json.ToString(Newtonsoft.Json.Formatting.None);
        }

        internal override Response<RedeemVoucherResponse> HandleRawResponse(Response<JObject> rawResponse)
        {
            // A reply with no status code, or one the base does not mark as succeeded, skips the
            // switch and goes straight to the error handler.
            if (rawResponse.Succeeded && rawResponse.StatusCode.HasValue)
            {
                var ret = new RedeemVoucherResponse();

                switch (rawResponse.StatusCode)
                {
                    case HttpStatusCode.Created:
                        // ParseResponse returns null for any other content type. The 201 status is
                        // then kept, and Result is set to UnsupportedResponseType instead of
                        // producing an error response.
                        ret = ParseResponse(rawResponse);
                        if (ret != null)
                        {
                            return new Response<RedeemVoucherResponse>(rawResponse.StatusCode, ret, this.RequestId);
                        }

                        return new Response<RedeemVoucherResponse>(rawResponse.StatusCode, 
                            new RedeemVoucherResponse
                        {
                            Result = RedeemVoucherResult.UnsupportedResponseType
                        }, this.RequestId);

                    case HttpStatusCode.Accepted:
                        if (this.IsValidContentType(rawResponse))
                        {
                            // On 202 the body's subscription property is parsed and Result becomes
                            // ForceRequired.
                            var jsonSubscription = rawResponse.Result["subscription"];
                            ret.Result = RedeemVoucherResult.ForceRequired;
                            ret.Subscription = Subscription.FromJToken(jsonSubscription, this.ClientSettings);
                            return new Response<RedeemVoucherResponse>(rawResponse.StatusCode, ret, this.RequestId);
                        }
                        // A 202, 404 or 409 with an unaccepted content type breaks out of the
                        // switch and falls through to ItemErrorResponseHandler.
                        break;

                    case HttpStatusCode.NotFound:
                        if (this.IsValidContentType(rawResponse))
                        {
                            ret.Result = RedeemVoucherResult.VoucherNotFound;
                            return new Response<RedeemVoucherResponse>(rawResponse.StatusCode, ret, this.RequestId);
                        }
                        break;

                    case HttpStatusCode.Conflict:
                        if (this.IsValidContentType(rawResponse))
                        {
                            // The message text is parsed as a RedeemVoucherResult name, and text
                            // that matches no name gives UnknownError. The raw body is also passed
                            // on as responseBody.
                            ret.Result = ParseHelper.ParseEnumOrDefault(rawResponse.Result.Value<string>("message"), RedeemVoucherResult.UnknownError);
                            return new Response<RedeemVoucherResponse>(rawResponse.StatusCode, ret, this.RequestId, responseBody: rawResponse.Result.ToString(Newtonsoft.Json.Formatting.None));
                        }
                        break;
                }
            }

            return this.ItemErrorResponseHandler(rawResponse);
        }

        private RedeemVoucherResponse ParseResponse(Response<JObject> rawResponse)
        {
            string responseformat = rawResponse.ContentType;
            // The comparison is exact and case-sensitive, so only a Content-Type equal to
            // ContentTypeSubscription is parsed. The whole body is then read as the subscription,
            // and Result keeps its default.
            if (responseformat == ContentTypeSubscription)
            {
                return new RedeemVoucherResponse()
                {
                    Subscription = Subscription.FromJToken(rawResponse.Result, this.ClientSettings),
                };
            }

            DebugLogger.Instance.WriteLog("Unsupported Content-Type header in voucher redemption response: {0}", rawResponse.ContentType);
            return null;
        }

        #endregion
    }
}
