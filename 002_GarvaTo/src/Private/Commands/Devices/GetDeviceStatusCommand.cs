using System.Net;
using System.Net.Http;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Private.Types.Devices;

namespace GarvaTo.Private.Commands.Devices
{
    /// <summary>
    /// A private command to get the status of a device.
    /// </summary>
    internal class GetDeviceStatusCommand : RawMusicClientCommand<Response<DeviceStatus>>
    {
        /// <summary>
        /// The device identifier.
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// HEAD is used, so the answer is carried by the status code alone, with no body.
        /// </summary>
        internal override HttpMethod HttpMethod { get { return HttpMethod.Head; } }

        /// <summary>
        /// Appends the part of the command's URI.
        /// </summary>
        /// <param name="uri">The URI.</param>
        internal override void AppendUriPath(StringBuilder uri)
        {
            uri.AppendFormat("devices/{0}/", DeviceId);
        }

        /// <summary>
        /// An overridable method that handles and processes the response.
        /// </summary>
        /// <param name="rawResponse">The raw response.</param>
        /// <returns>The complete response.</returns>
        internal override Response<DeviceStatus> HandleRawResponse(Response<string> rawResponse)
        {
            if (rawResponse.Succeeded)
            {
                if (rawResponse.StatusCode.HasValue)
                {
                    // 204 means entitled and 404 means not entitled; any other status, even a
                    // successful one, becomes an error response.
                    if (rawResponse.StatusCode == HttpStatusCode.NoContent)
                    {
                        return new Response<DeviceStatus>(rawResponse.StatusCode, DeviceStatus.DeviceEntitledToNmu, RequestId);
                    }

                    // A 404 here counts only if the raw layer already marked the response as
                    // succeeded.
                    if (rawResponse.StatusCode == HttpStatusCode.NotFound)
                    {
                        return new Response<DeviceStatus>(rawResponse.StatusCode, DeviceStatus.DeviceNotEntitledToNmu, RequestId);
                    }
                }
            }

            return ItemErrorResponseHandler<DeviceStatus>(rawResponse);
        }
    }
}
