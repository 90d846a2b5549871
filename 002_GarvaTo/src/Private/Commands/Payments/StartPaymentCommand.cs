using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

using Newtonsoft.Json.Linq;

using GarvaTo.Commands;
using GarvaTo.Private.Types.Payments;
using GarvaTo.Types;

namespace GarvaTo.Private.Commands.Payments
{
    /// <summary>
    /// Requests the start of an in-app purchase.
    /// </summary>
    internal class StartPaymentCommand : JsonMusicClientCommand<Response<StartPaymentResponse>>
    {
        /// <summary>
        /// The API version number to use.
        /// </summary>
        internal const string ApiVersion = "1.x/";

        /// <summary>
        /// The device's platform.
        /// </summary>
        public Platform Platform { get; set; }

        /// <summary>
        /// The client session identifier.
        /// </summary>
        public string SessionHash { get; set; }

        /// <summary>
        /// The ID of the chosen offering the user has selected to buy.
        /// </summary>
        public string OfferingId { get; set; }

        /// <summary>
        /// The payment providing channel.
        /// </summary>
        public ProviderId ProviderId { get; set; }

        /// <summary>
        /// The mobile country code from the network carrier on which the payment is taking place.
        /// </summary>
        public string Mcc { get; set; }

        /// <summary>
        /// The mobile network code from the network carrier on which the payment is taking place.
        /// </summary>
        public string Mnc { get; set; }

        /// <summary>
        /// The hash property returned by the native inapp interface after launching the flow.
        /// </summary>
        public string Hash { get; set; }

        /// <summary>
        /// Only applicable for the Windows Phone 8 via Partner Centre platform. It is the product ID of the content that the API wants to access. 
        /// </summary>
        public string PackageId { get; set; }

        /// <summary>
        /// Whether the device is on WiFi when making the request.
        /// </summary>
        public bool? IsConnectionWifi { get; set; }

        /// <summary>
        /// The device manufacturer name.
        /// </summary>
        public string Manufacturer { get; set; }

        internal override HttpMethod HttpMethod
        {
            get
            {
                return HttpMethod.Post;
            }
        }

        /// <summary>
        /// Unlike the other commands here, the country code is required.
        /// </summary>
        internal override bool RequiresCountryCode
        {
            get
            {
                return true;
            }
        }

        internal override string BaseApiVersion
        {
            get
            {
                return ApiVersion;
            }
        }

        internal override string ContentType
        {
            get
            {
                return "application/vnd.garvato.startpayment+json";
            }
        }

        /// <summary>
        /// UserId is required because the payment is posted under the user's path.
        /// </summary>
        internal override void AppendUriPath(StringBuilder uri)
        {
            if (string.IsNullOrEmpty(UserId))
            {
                throw new ArgumentException("UserId must be set.");
            }

            uri.AppendFormat("users/{0}/payments/", UserId);
        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            var queryParams = new List<KeyValuePair<string, string>>();

            // Session hash parameter is optional
            if (SessionHash != null)
            {
                var sessionHash = new KeyValuePair<string, string>("sessionhash", SessionHash);
                queryParams.Add(sessionHash);
            }

            return queryParams;
        }

        /// <summary>
        /// OfferingId and Hash are checked here, before any body is built, so a missing value
        /// throws rather than being sent.
        /// </summary>
        internal override string BuildRequestBody()
        {
            if (string.IsNullOrEmpty(OfferingId))
            {
                throw new ArgumentException("Offering Id must be set");
            }

            if (string.IsNullOrEmpty(Hash))
            {
                throw new ArgumentException("Hash must be set");
            }

            // The enum names are lowercased, so ProviderId.Foo is sent as "foo".
            var body = new JObject(
                // Required properties
                new JProperty("type", "startpayment"),
                new JProperty("providerid", ProviderId.ToString().ToLowerInvariant()),
                new JProperty("platform", Platform.ToString().ToLowerInvariant()),
                new JProperty("offeringid", OfferingId),
                new JProperty("hash", Hash)
                );

            // Optional properties are only added if set
            if (!string.IsNullOrEmpty(Mcc))
            {
                body.Add(new JProperty("mcc", Mcc));
            }

            if (!string.IsNullOrEmpty(Mnc))
            {
                body.Add(new JProperty("mnc", Mnc));
            }

            if (!string.IsNullOrEmpty(PackageId))
            {
                body.Add(new JProperty("packageid", PackageId));
            }

            // A null value leaves "connection" out. true sends "wifi" and false sends "cellular".
            if (IsConnectionWifi != null)
            {
                if (IsConnectionWifi.Value)
                {
                    body.Add(new JProperty("connection", "wifi"));
                }
                else
                {
                    body.Add(new JProperty("connection", "cellular"));
                }
            }

            if (!string.IsNullOrEmpty(Manufacturer))
            {
                body.Add(new JProperty("manufacturer", Manufacturer));
            }

            // The body is serialized with the default indented formatting.
            return body.ToString();
        }

        internal override Response<StartPaymentResponse> HandleRawResponse(Response<JObject> rawResponse)
        {
            // Success and error handling are left entirely to the shared item handler.
            return ItemResponseHandler(rawResponse, StartPaymentResponse.FromDefaultJToken);
        }
    }
}
