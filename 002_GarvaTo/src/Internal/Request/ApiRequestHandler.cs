/*
 * Sends one command over HTTP and wraps the reply as a Response<T>. SendRequestAsync builds the
 * request from the command: the URI comes from UriBuilder, then the headers and an optional body,
 * which may be gzipped. It sends the request through the proxy on one of two long-lived
 * HttpClients. It then gathers the reply headers, updates ServerTimeUtc, passes the headers to the
 * command and converts the body with the caller's handler. ServerTimeUtc is shared across calls
 * and is overwritten by each reply that carries a usable time. HttpRequestException,
 * OperationCanceledException and IOException are logged and returned as a failed response rather
 * than thrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GarvaTo.Commands;
using GarvaTo.Internal.Response;

namespace GarvaTo.Internal.Request
{
    /// <summary>
    /// Sends a command's request over HTTP and turns the reply into a raw response.
    /// </summary>
    internal sealed class ApiRequestHandler : IApiRequestHandler
    {
        private const string TimestampHeader = "X-GarvaTo-Timestamp";

        private readonly IHttpClientRequestProxy _proxy;
        private readonly HttpClient _client = new HttpClient();
        /// <summary>
        /// Used when a command turns redirects off, so a 3xx reply reaches the caller instead of
        /// being followed.
        /// </summary>
        private readonly HttpClient _noRedirectClient = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

        public ApiRequestHandler(IApiUriBuilder uriBuilder, IHttpClientRequestProxy proxy)
        {
            this.UriBuilder = uriBuilder;
            _proxy = proxy;
            // Until a reply supplies a time, this holds the local UTC clock at construction.
            this.ServerTimeUtc = DateTime.UtcNow;
        }

        public IApiUriBuilder UriBuilder { get; private set; }

        /// <summary>
        /// Gets the service's time, from the last reply's timestamp or Date header.
        /// </summary>
        public DateTime ServerTimeUtc { get; private set; }

        public async Task<Response<T>> SendRequestAsync<T>(MusicClientCommand command, IMusicClientSettings settings, List<KeyValuePair<string, string>> queryParams, Func<string, T> rawDataHandler, Dictionary<string, string> requestHeaders, CancellationToken? cancellationToken)
        {
            var request = new HttpRequestMessage(command.HttpMethod, this.UriBuilder.BuildUri(command, settings, queryParams));
            var headers = await command.BuildRequestHeadersAsync().ConfigureAwait(false) ?? new Dictionary<string, string>();
            // The caller's headers go in before the command's. Values are not validated, and the
            // Boolean return is ignored, so a name that request headers refuse, such as a content
            // header, is silently dropped.
            foreach (var header in (requestHeaders ?? new Dictionary<string, string>()).Concat(headers))
            {
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            string body = command.BuildRequestBody();
            if (body != null)
            {
                request.Content = command.GzipRequestBody ? Gzip(body) : new ByteArrayContent(Encoding.UTF8.GetBytes(body));
                // Content-Type falls back to JSON. This runs outside the try, so a malformed type
                // string throws to the caller.
                request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(command.ContentType ?? MusicClientCommand.ContentTypeJson);
            }

            try
            {
                var client = command.FollowHttpRedirects ? _client : _noRedirectClient;
                using (var response = await _proxy.SendRequestAsync(client, request, cancellationToken ?? CancellationToken.None).ConfigureAwait(false))
                {
                    var replyHeaders = new Dictionary<string, IEnumerable<string>>(StringComparer.OrdinalIgnoreCase);
                    // Content headers come second, so on a shared name they replace the response
                    // header's value.
                    foreach (var header in response.Headers.Concat(response.Content.Headers))
                    {
                        replyHeaders[header.Key] = header.Value;
                    }

                    // Null means the command did not ask for the check, not that the header was
                    // missing.
                    bool? foundHeader = command.ExpectsGarvaToHeader ? replyHeaders.ContainsKey(TimestampHeader) : (bool?)null;
                    DateTimeOffset timestamp;
                    // Only the first value is read, and a value without an offset is taken as UTC.
                    // If neither this header nor a Date header is usable, the previous
                    // ServerTimeUtc stays.
                    if (replyHeaders.ContainsKey(TimestampHeader) && DateTimeOffset.TryParse(replyHeaders[TimestampHeader].First(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out timestamp))
                    {
                        this.ServerTimeUtc = timestamp.UtcDateTime;
                    }
                    else if (response.Headers.Date.HasValue)
                    {
                        this.ServerTimeUtc = response.Headers.Date.Value.UtcDateTime;
                    }

                    // The command receives the headers before the body is read or converted.
                    command.SetAdditionalResponseInfo(new ResponseInfo(replyHeaders));
                    string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    var contentType = response.Content.Headers.ContentType;
                    // rawDataHandler runs for every status, errors included. The raw text is also
                    // kept when the command asks for it or the status is not 2xx: a 404 body is
                    // always returned, a 200 body only on request.
                    return new Response<T>(
                        response.StatusCode,
                        contentType == null ? null : contentType.MediaType,
                        rawDataHandler(text),
                        command.RequestId,
                        foundHeader,
                        command.ReturnResponseBodyToCaller || !response.IsSuccessStatusCode ? text : null);
                }
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is OperationCanceledException || ex is IOException)
            {
                DebugLogger.Instance.WriteException(ex, new KeyValuePair<string, string>("uri", request.RequestUri.ToString()));
                // Status and body are null here; only the exception and the request id are known.
                return new Response<T>(null, ex, null, command.RequestId);
            }
        }

        private static HttpContent Gzip(string body)
        {
            var stream = new MemoryStream();
            // leaveOpen keeps the MemoryStream usable after the GZipStream is disposed. That
            // disposal writes the final compressed block, so ToArray must come after the using.
            using (var gzip = new GZipStream(stream, CompressionMode.Compress, true))
            {
                var bytes = Encoding.UTF8.GetBytes(body);
                gzip.Write(bytes, 0, bytes.Length);
            }

            var content = new ByteArrayContent(stream.ToArray());
            content.Headers.ContentEncoding.Add("gzip");
            return content;
        }
    }
}
