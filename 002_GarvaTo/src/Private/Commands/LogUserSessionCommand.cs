/*
 * Records a user session with a PUT to users/{UserId}/sessions/{platform}/garvato/ and reports the
 * outcome as a boolean. The response is read as raw text rather than parsed JSON.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands
{
    /// <summary>
    /// Logs a user session for the given platform.
    /// </summary>
    internal sealed class LogUserSessionCommand : RawMusicClientCommand<Response<bool>>
    {
        /// <summary>
        /// The platform the logging is coming from.
        /// </summary>
        public Platform Platform { get; set; }

        internal override HttpMethod HttpMethod
        {
            get { return HttpMethod.Put; }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            // Both checks run while the URI is built, so a missing Platform or UserId throws an
            // ArgumentException there.
            if (Platform == Platform.NotSet)
            {
                throw new ArgumentException("Platform must be set.");
            }

            if (string.IsNullOrEmpty(UserId))
            {
                throw new ArgumentException("UserId must be set.");
            }

            // The enum name is lower-cased with the invariant culture, so a member named Abc
            // becomes the segment "abc".
            uri.AppendFormat("users/{0}/sessions/{1}/garvato/", UserId, Platform.ToString().ToLowerInvariant());
        }

        internal override Response<bool> HandleRawResponse(Response<string> rawResponse)
        {
            if (rawResponse.Succeeded)
            {
                if (rawResponse.StatusCode != null)
                {
                    switch (rawResponse.StatusCode.Value)
                    {
                        case HttpStatusCode.NoContent:
                            // 204 No Content is the only status reported as true.
                            return new Response<bool>(rawResponse.StatusCode, true, base.RequestId);

                        case HttpStatusCode.TooManyRequests:
                            // 429 Too Many Requests is returned as a normal response carrying
                            // false instead of going through the error handler.
                            return new Response<bool>(rawResponse.StatusCode , false, base.RequestId);
                    }
                }
            }

            return ItemErrorResponseHandler<bool>(rawResponse);
        }
    }
}
