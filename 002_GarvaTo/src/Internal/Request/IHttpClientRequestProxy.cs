/*
 * Sends an HTTP request through the given HttpClient under an active cancellation token and
 * returns the response message.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace GarvaTo.Internal.Request
{
    public interface IHttpClientRequestProxy
    {
        Task<HttpResponseMessage> SendRequestAsync(HttpClient client, HttpRequestMessage request, CancellationToken activeCancellationToken);
    }
}
