using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Internal;
using GarvaTo.Private.SystemInterface;
using GarvaTo.Private.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands
{
    /// <summary>
    /// Gets a users's saved albums and tracks
    /// </summary>
    internal sealed class GetUserProductsCommand : JsonMusicClientCommand<ListResponse<UserProduct>>
    {
        /// <summary>
        /// An optional array of product categories to filter by. Default is all categories. Use the songs and albums collection URIs in the documentation.
        /// </summary>
         public string[] Categories { get; set; }

        /// <summary>
        /// Optional. The property to sort the result by. Possible values are title, artist, genre, rating.
        /// </summary>
         public string OrderBy { get; set; }

        /// <summary>
        /// Optional. The sort direction of the result. Possible values are asc (ascending), or desc (descending). The default is asc.
        /// </summary>
         public string SortOrder { get; set; }

        /// <summary>
        /// Optional. Possible values: purchased, subscription.
        /// </summary>
         public string UsageType { get; set; }

        /// <summary>
        /// Builds the users/{UserId}/products/ path. A null or empty UserId throws
        /// ArgumentNullException rather than leaving an empty path segment.
        /// </summary>
        internal override void AppendUriPath(StringBuilder uri)
        {
            if (string.IsNullOrEmpty(this.UserId))
                throw new ArgumentNullException("UserId");

            uri.AppendFormat("users/{0}/products/", this.UserId);
        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            // Paging parameters are always sent, in invariant culture, so the digits never carry
            // locale-specific separators.
            List<KeyValuePair<string, string>> requestParams = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>(PagingStartIndex, this.StartIndex.ToString(CultureInfo.InvariantCulture)),
                new KeyValuePair<string, string>(PagingItemsPerPage, this.ItemsPerPage.ToString(CultureInfo.InvariantCulture))
            };

            // A null or empty Categories array adds no category parameter, so no category filter
            // is applied.
            if (this.Categories != null && this.Categories.Length > 0)
            {
                // Each category is added as its own query string parameter.
                requestParams.AddRange(this.Categories.Select(category => new KeyValuePair<string, string>(ParamCategory, category)));
            }

            // OrderBy, SortOrder and UsageType are each sent only when non-empty. Their values are
            // passed through unchanged with no local check.
            if (!string.IsNullOrEmpty(this.OrderBy))
            {
                requestParams.Add(new KeyValuePair<string, string>(ParamOrderBy, this.OrderBy));
            }

            if (!string.IsNullOrEmpty(this.SortOrder))
            {
                requestParams.Add(new KeyValuePair<string, string>(ParamSortOrder, this.SortOrder));
            }

            if (!string.IsNullOrEmpty(this.UsageType))
            {
                requestParams.Add(new KeyValuePair<string, string>("usagetype", this.UsageType));
            }
            
            return requestParams;
        }
        internal override ListResponse<UserProduct> HandleRawResponse(Response<JObject> rawResponse)
        {
            // Items are read from the ArrayNameItems array and each one is mapped with
            // UserProduct.FromJToken.
            return this.ListItemResponseHandler(rawResponse, ArrayNameItems, UserProduct.FromJToken);
        }
    }
}
