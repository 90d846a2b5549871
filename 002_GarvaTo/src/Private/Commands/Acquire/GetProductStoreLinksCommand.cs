/*
 * Requests the store links for one product on one platform, then turns each element of the reply's
 * links array into a ProductStoreLink holding its href and rel values.
 */
using System;
using System.Text;
using Newtonsoft.Json.Linq;
using GarvaTo.Commands;
using GarvaTo.Private.Types.Acquire;
using GarvaTo.Internal;

namespace GarvaTo.Private.Commands.Acquire
{
    internal sealed class GetProductStoreLinksCommand : JsonMusicClientCommand<ListResponse<ProductStoreLink>>
    {
        /// <summary>
        /// Name of the JSON array that ListItemResponseHandler reads the items from.
        /// </summary>
        private const string ArrayNameResults = "links";
        #region Request properties

        public ProductStoreLinkPlatform Platform { get; set; }
        public string ProductId { get; set; }

        #endregion

        #region Overrides of JsonMusicClientCommand

        internal override string ContentType
        {
            get { return "application/vnd.garvato.links+json"; }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            // An empty ProductId also throws ArgumentNullException, not only a null one.
            if (string.IsNullOrEmpty(ProductId))
            {
                throw new ArgumentNullException("ProductId");
            }
            // The platform enum's member name is lowercased, so ProductId "123" with a member
            // named Foo gives products/123/links/foo/.
            uri.AppendFormat("products/{0}/links/{1}/", ProductId, Platform.ToString().ToLowerInvariant());
        }

        internal override ListResponse<ProductStoreLink> HandleRawResponse(Response<JObject> rawResponse)
        {
            return ListItemResponseHandler(rawResponse, ArrayNameResults, this.ExtractProductLinkFromJToken);
        }

        #endregion

        #region Instance helper methods

        private ProductStoreLink ExtractProductLinkFromJToken(JToken item, IMusicClientSettings settings)
        {
            return new ProductStoreLink
            {
                Href = item.Value<string>("href"),
                Rel = item.Value<string>("rel")
            };
        }

        #endregion
    }
}
