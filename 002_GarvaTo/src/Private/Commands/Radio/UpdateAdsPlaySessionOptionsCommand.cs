/*
 * Changes the options of an existing ad-supported session. It keeps the session URL, query and
 * AdsPlaySessionResponse handling of GetAdsPlaySessionStateCommand, but sends a PUT with a JSON
 * body.
 */
using GarvaTo.Private.Types.Radio;
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace GarvaTo.Private.Commands.Radio
{
    internal sealed class UpdateAdsPlaySessionOptionsCommand : GetAdsPlaySessionStateCommand
    {
        public PlaySessionOptions Options { get; set; }

        internal override HttpMethod HttpMethod
        {
            get { return HttpMethod.Put; }
        }

        internal override string ContentType
        {
            get { return ContentTypeJson; }
        }

        internal override string BuildRequestBody()
        {
            if (Options != null)
            {
                JObject requestBody = new JObject();
                Options.WriteTo(requestBody);
                return requestBody.ToString(Newtonsoft.Json.Formatting.None);
            }
            // With no Options, an empty JSON object is still sent as the body.
            return "{}";
        }
    }
}
