using System.Net.Http;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands.Devices
{
    /// <summary>
    /// A private command to register a device.
    /// </summary>
    internal class RegisterDeviceCommand : RawMusicClientCommand<Response>
    {
        /// <summary>
        /// The unique device identifier.
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// The <see cref="Platform"/> that this device is running.
        /// </summary>
        public Platform Platform { get; set; }

        /// <summary>
        /// The current timezone for the device.
        /// </summary>
        public string TimeZoneId { get; set; }

        /// <summary>
        /// The device language.
        /// </summary>
        public string DeviceLanguage { get; set; }

        /// <summary>
        /// The app the device registration comes from.
        /// </summary>
        public string App { get; set; }

        /// <summary>
        /// The token associated with the device.
        /// </summary>
        public string Token { get; set; }

        internal override string ContentType { get { return ContentTypeJson; } }

        internal override bool RequiresCountryCode { get { return false; } }

        internal override HttpMethod HttpMethod { get { return HttpMethod.Post; } }

        /// <summary>
        /// Devices use the 2.x API regardless of the base default.
        /// </summary>
        internal override string BaseApiVersion { get { return "2.x/"; } }

        internal override string BuildRequestBody()
        {
            var postDataObj = new JObject();
            postDataObj.Add("app", App);
            // Lower-cased enum name, so renaming a Platform member changes the value sent.
            postDataObj.Add("platform", Platform.ToString().ToLower());
            postDataObj.Add("timezone", TimeZoneId);
            postDataObj.Add("language", DeviceLanguage);
            // Null properties are still added, so they appear in the body as JSON null.
            postDataObj.Add("token", Token);

            return postDataObj.ToString();
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            // DeviceId and UserId are not checked; empty values give empty path segments.
            uri.AppendFormat("users/{0}/devices/{1}", UserId, DeviceId);
        }

        internal override Response HandleRawResponse(Response<string> rawResponse)
        {
            // Success carries only the status code; the body is ignored.
            return rawResponse.Succeeded 
                ? new Response(rawResponse.StatusCode, RequestId) 
                : ErrorResponseHandler(rawResponse);
        }
    }
}
