/*
 * Replaces the mid-tier playlist with a PUT. The body is Request, serialized compactly through its
 * ToJToken and sent with the playlisttracks content type. Like the fetch command, it records the
 * reply's Etag header in SetAdditionalResponseInfo. A succeeded 204 returns a plain Response
 * carrying that ETag, and any other outcome goes to ErrorResponseHandler.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;

using GarvaTo.Commands;
using GarvaTo.Internal.Response;
using GarvaTo.Private.Types.Playlists;

using Newtonsoft.Json;

namespace GarvaTo.Private.Commands.Playlists
{
    /// <summary>
    /// Used to update the Mid-Tier playlist.
    /// </summary>
    internal sealed class UpdateMidTierPlaylistCommand : RawMusicClientCommand<Response>
    {
        /// <summary>
        /// Set from the reply headers before HandleRawResponse reads it; stays as it was if no Etag
        /// header arrives.
        /// </summary>
        private string _newEtag;

        internal PlaylistUpdateRequest Request
        {
            get;
            set;
        }

        internal override HttpMethod HttpMethod
        {
            get
            {
                return HttpMethod.Put;
            }
        }

        internal override bool RequiresCountryCode
        {
            get
            {
                return false;
            }
        }

        internal override string ContentType
        {
            get
            {
                return "application/vnd.garvato.playlisttracks+json";
            }
        }

        public override void SetAdditionalResponseInfo(ResponseInfo responseInfo)
        {
            base.SetAdditionalResponseInfo(responseInfo);

            if (responseInfo.Headers.ContainsKey("Etag"))
            {
                _newEtag = responseInfo.Headers["Etag"].First();
            }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            uri.AppendFormat("playlists/midtier");
        }

        internal override string BuildRequestBody()
        {
            // Request must be set; a null Request throws here.
            return Request.ToJToken(ClientSettings).ToString(Formatting.None);
        }

        internal override Response HandleRawResponse(Response<string> rawResponse)
        {
            if (rawResponse.Succeeded)
            {
                // Only 204 counts as success, so even a succeeded 200 is reported through the
                // error handler.
                if (rawResponse.StatusCode.HasValue && rawResponse.StatusCode.Value == HttpStatusCode.NoContent)
                {
                    return new Response(rawResponse.StatusCode, RequestId, null, _newEtag);
                }
            }

            return ErrorResponseHandler(rawResponse);
        }
    }
}
