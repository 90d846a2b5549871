/*
 * Builds a request for a device's FTU data at devices/{DeviceId}/ftu and turns the JSON reply into
 * a Response of Ftu. The request needs no country code, uses a blank territory and hands the
 * response body back to the caller. Its query string is built from the carrier codes, the platform
 * and the caller-IP flag.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Private.Internal;
using GarvaTo.Private.Types.FTU;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands
{
    internal class GetDeviceFTUDataCommand : JsonMusicClientCommand<Response<Ftu>>
    {
        public string DeviceId { get; set; }
        public string Mcc { get; set; }
        public string Mnc { get; set; }
        public Boolean UseCallerIp { get; set; }
        public Platform Platform { get; set; }

        internal override bool RequiresCountryCode
        {
            get { return false; }
        }

        internal override bool ReturnResponseBodyToCaller
        {
            get { return true; }
        }

        internal override bool UseBlankTerritory
        {
            get { return true; }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            uri.AppendFormat("devices/{0}/ftu", DeviceId);
        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            var queryStringParams = new List<KeyValuePair<string, string>>();
            queryStringParams.AddIfNotNull("mnc", Mnc);
            queryStringParams.AddIfNotNull("mcc", Mcc);
            // Platform is always added, as its enum name lower-cased with the invariant culture,
            // so the value does not change with the device locale.
            queryStringParams.Add("platform", Platform.ToString().ToLowerInvariant());
            // A false flag passes null instead of the string false, so only a true flag supplies a
            // value, usecallerip=true.
            queryStringParams.AddIfNotNull("usecallerip", UseCallerIp ? "true" : null);
            return queryStringParams;
        }

        internal override Response<Ftu> HandleRawResponse(Response<JObject> rawResponse)
        {
            if (rawResponse.Succeeded)
            {
                switch (rawResponse.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return new Response<Ftu>(rawResponse.StatusCode, Ftu.FromJToken(rawResponse.Result), RequestId);
                    // A NotFound reply that still has a body becomes a normal Ftu with the NoStore
                    // experience, an empty dictionary and an empty string, and the raw response is
                    // kept. A NotFound reply without a body breaks out to the shared error
                    // handler, as every other status does.
                    case HttpStatusCode.NotFound:
                        if (rawResponse.Result != null)
                        {
                            return new Response<Ftu>(rawResponse.StatusCode, new Ftu(SigninExperienceEnum.NoStore, new Dictionary<string, string>(), string.Empty), RequestId, null, rawResponse.RawResponse);
                        }
                        break;
                }
            }
            return ItemErrorResponseHandler<Ftu>(rawResponse);
        }
    }
}
