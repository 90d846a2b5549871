/*
 * Turns a JSON object's uri property into a GetSharingLinkResponse, or returns null when the value
 * is missing or not an absolute URI; the private constructor leaves FromJToken as the only way to
 * create one.
 */
namespace GarvaTo.Private.Types.Sharing
{
    using System;
    using Newtonsoft.Json.Linq;

    public sealed class GetSharingLinkResponse
    {
        #region Constructors and Destructors

        GetSharingLinkResponse()
        {
        }

        #endregion

        #region Properties

        public Uri ShareUri { get; private set; }
        #endregion

        #region Public Methods and Operators

        public static GetSharingLinkResponse FromJToken(JObject rawResponse)
        {
            Uri shareUri;
            GetSharingLinkResponse response = null;
            if (Uri.TryCreate(rawResponse.Value<string>("uri"), UriKind.Absolute, out shareUri))
            {
                response = new GetSharingLinkResponse { ShareUri = shareUri };
            }
            return response;
        }
        #endregion
    }
}
