using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Private.Types.ClientLogs;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands
{
    internal class UploadClientLogsCommand : RawMusicClientCommand<Response<string>>
    {
        public IEnumerable<ClientLogItem> ClientLogItems { get; set; }

        internal override HttpMethod HttpMethod
        {
            get { return HttpMethod.Post; }
        }

        internal override string ContentType
        {
            get { return "application/vnd.nokia.ent.clientlog+json"; }
        }

        /// <remarks>
        /// Parent version of this property is the logs service and provides the country code. The child version of this
        /// property is the logged in user's profile which can be different to the logs country, therefore this
        /// adds no value and the parent version should be used instead to give consistency
        /// </remarks>
        internal override bool RequiresCountryCode
        {
            get { return false; }
        }

        internal override string BaseApiUri
        {
            // Points the request at the log host by replacing "sapi." in the base URI.
            get { return base.BaseApiUri.Replace("sapi.", "log."); }
        }

        /// <remarks>
        /// Because this command is recording the actions of this library the logs service has no MMX header in the response
        /// </remarks>
        internal override bool ExpectsGarvaToHeader
        {
            get { return false; }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            uri.AppendFormat("logs/");
        }

        internal override string BuildRequestBody()
        {
            var jObject = new JObject();
            // ClientLogItems must be non-null, because there is no guard. An empty sequence sends
            // an empty items array.
            jObject.Add(ArrayNameItems, new JArray(ClientLogItems.Select(x => x.ToJToken())));

            // Unlike the history body, this JSON is written with the default indented formatting.
            return jObject.ToString();
        }

        internal override Response<string> HandleRawResponse(Response<string> rawResponse)
        {
            if (rawResponse.Succeeded)
            {
                // A 201 with a null body falls through to the error handler.
                if (rawResponse.StatusCode == HttpStatusCode.Created && rawResponse.Result != null)
                {
                    return new Response<string>(rawResponse.StatusCode, rawResponse.Result, base.RequestId);
                }
            }

            return ItemErrorResponseHandler<string>(rawResponse);
        }
    }
}
