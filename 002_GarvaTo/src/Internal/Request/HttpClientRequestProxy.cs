/*
 * Forwards the request to the given client's SendAsync with the given token, and returns the
 * response undisposed for the caller to dispose.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace GarvaTo.Internal.Request
{
    /// <summary>
    /// Sends a request with the given client.
    /// </summary>
    internal sealed class HttpClientRequestProxy : IHttpClientRequestProxy
    {
        public Task<HttpResponseMessage> SendRequestAsync(HttpClient client, HttpRequestMessage request, CancellationToken activeCancellationToken)
        {
            return client.SendAsync(request, activeCancellationToken);
        }
    }
}
