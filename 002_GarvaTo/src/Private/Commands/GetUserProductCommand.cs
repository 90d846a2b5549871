/*
 * Fetches one product the user has bought, at users/{UserId}/products/{Id}/, and parses the reply
 * into a UserProduct.
 */
using System;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Private.Types;
using GarvaTo.Private.Internal;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands
{
    /// <summary>
    /// Get a user purchased product
    /// </summary>
    internal sealed class GetUserProductCommand : JsonMusicClientCommand<Response<UserProduct>>
    {
        public string Id { get; set; }

        internal override string ContentType
        {
            get { return "application/vnd.nokia.ent.product+json"; }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            // Both ids are checked while the path is built. An empty string throws the same
            // ArgumentNullException as null, so a path with a blank segment, such as
            // users//products/, is never built.
            if (string.IsNullOrEmpty(UserId))
            {
                throw new ArgumentNullException("UserId");
            }
            if (string.IsNullOrEmpty(Id))
            {
                throw new ArgumentNullException("Id");
            }
            uri.AppendFormat("users/{0}/products/{1}/", UserId, Id);
        }

        internal override Response<UserProduct> HandleRawResponse(Response<JObject> rawResponse)
        {
            return ItemResponseHandler(rawResponse, UserProduct.FromJToken);
        }
    }
}
