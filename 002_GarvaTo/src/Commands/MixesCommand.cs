using System;
using System.Collections.Generic;
using System.Text;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Commands
{
    /// <summary>
    /// Gets the mixes of one mix group.
    /// </summary>
    internal class MixesCommand : JsonMusicClientCommand<ListResponse<Mix>>
    {
        /// <summary>
        /// Gets or sets the id of the mix group.
        /// </summary>
        public string MixGroupId { get; set; }

        /// <summary>
        /// Gets the parser of each mix in the reply.
        /// </summary>
        protected virtual JTokenConversionDelegate<Mix> MixParser
        {
            get { return Mix.FromJToken; }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            if (string.IsNullOrEmpty(this.MixGroupId))
            {
                throw new ArgumentNullException("MixGroupId", "A mix group id must be supplied");
            }

            uri.AppendFormat("mixes/groups/{0}/", this.MixGroupId);
        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            return this.GetPagingParams();
        }

        internal override ListResponse<Mix> HandleRawResponse(Response<JObject> rawResponse)
        {
            return this.ListItemResponseHandler(rawResponse, this.ArrayNameItems, this.MixParser);
        }
    }
}
