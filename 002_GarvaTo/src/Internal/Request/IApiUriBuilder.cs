/*
 * Builds the request Uri for a command from the client settings and query parameters.
 */
using System;
using System.Collections.Generic;
using GarvaTo.Commands;

namespace GarvaTo.Internal.Request
{
    public interface IApiUriBuilder
    {
        Uri BuildUri(MusicClientCommand command, IMusicClientSettings settings, List<KeyValuePair<string, string>> queryParams);
    }
}
