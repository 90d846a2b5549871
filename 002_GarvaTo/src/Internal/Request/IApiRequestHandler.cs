/*
 * Sends a command with its settings, query parameters and headers, and turns the raw response text
 * into a typed Response through the supplied handler.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GarvaTo.Commands;
using GarvaTo.Types;

namespace GarvaTo.Internal.Request
{
    public interface IApiRequestHandler
    {
        IApiUriBuilder UriBuilder { get; }
        DateTime ServerTimeUtc { get; }
        /// <summary>
        /// Here the cancellation token is nullable, while the HTTP proxy below takes a non-null
        /// token.
        /// </summary>
        Task<Response<T>> SendRequestAsync<T>(MusicClientCommand command, IMusicClientSettings settings, List<KeyValuePair<string, string>> queryParams, Func<string, T> rawDataHandler, Dictionary<string, string> requestHeaders, CancellationToken? cancellationToken);
    }
}
