/*
 * Builds a request for the "me/" path without a country code, and turns the JSON reply into a
 * single Profile through the shared item response handler.
 */
using GarvaTo.Commands;
using GarvaTo.Private.Types.Account;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands.Account
{
    internal sealed class GetMyProfileCommand : JsonMusicClientCommand<Response<Profile>>
    {
        internal override bool RequiresCountryCode
        {
            get { return false; }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            uri.Append("me/");
        }

        internal override Response<Profile> HandleRawResponse(Response<JObject> rawResponse)
        {
            return ItemResponseHandler<Profile>(rawResponse, Profile.FromJToken);
        }
    }
}
