/*
 * Asks the service which versions exist for the client identified by ClientSettings.ClientId,
 * sending the installed version and a language as query parameters. Bodies are parsed with a
 * PropertyListJsonProcessor instead of the default processor. HandleRawResponse turns a 200 into
 * the parsed list, a 204 into an empty list, and anything else into the shared list error handler.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Internal.Parsing;
using GarvaTo.Private.Internal;
using GarvaTo.Private.SystemInterface;
using GarvaTo.Private.Types.Update;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands
{
    /// <summary>
    /// Get information about the available versions of the current client
    /// </summary>
    internal sealed class GetClientVersionsCommand : JsonMusicClientCommand<ListResponse<ClientVersion>>
    {
        /// <summary>
        /// The currently installed version of the client: <see cref="System.Version.ToString()"/>
        /// </summary>
        public string CurrentVersion { get; set; }
        public string Language { get; set; }

        internal override IJsonProcessor JsonProcessor
        {
            // A new processor instance is created each time this property is read.
            get { return new PropertyListJsonProcessor(); }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            // The path is keyed by ClientSettings.ClientId, not by any property set on this
            // command.
            uri.AppendFormat("clients/{0}/versions/", ClientSettings.ClientId);
        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            var queryParams = new List<KeyValuePair<string, string>>();
            // Language and CurrentVersion are the only query parameters; no paging parameters are
            // sent.
            queryParams.Add("lang", Language);
            queryParams.Add("version", CurrentVersion);
            return queryParams;
        }

        internal override ListResponse<ClientVersion> HandleRawResponse(Response<JObject> rawResponse)
        {
            if (rawResponse.Succeeded)
            {
                if (rawResponse.StatusCode != null)
                {
                    switch (rawResponse.StatusCode.Value)
                    {
                        case HttpStatusCode.OK:
                            // A 200 whose content type fails this check leaves the switch through
                            // the break and reaches the error handler below.
                            if (IsValidContentType(rawResponse))
                            {
                                var items = JsonProcessor.ParseList(rawResponse.Result, null,
                                    ClientVersion.FromJToken, ClientSettings);
                                return new ListResponse<ClientVersion>(rawResponse.StatusCode, items, null, null, null, RequestId);
                            }
                            break;

                        case HttpStatusCode.NoContent:
                            // A 204 means no versions are available and is returned as a
                            // successful, empty list.
                            return new ListResponse<ClientVersion>(rawResponse.StatusCode, new List<ClientVersion>(),
                                null, null, null, RequestId);
                    }
                }
            }
            return ListItemErrorResponseHandler<ClientVersion>(rawResponse);
        }
    }
    
}
