using System;
using System.Collections.Generic;
using System.Net;

namespace GarvaTo
{
    /// <summary>
    /// A response to an API call that returns a page of items
    /// </summary>
    /// <typeparam name="T">The type of the items</typeparam>
    public class ListResponse<T> : Response<List<T>>
    {
        /// <summary>
        /// Create a succeeded list response
        /// </summary>
        /// <param name="statusCode">The HTTP status code of the response</param>
        /// <param name="items">The items of this page</param>
        /// <param name="count">The number of items in this page</param>
        /// <param name="totalCount">The total number of items available</param>
        /// <param name="offset">The index of the first item of this page</param>
        /// <param name="requestId">The unique identifier for this request</param>
        public ListResponse(HttpStatusCode? statusCode, List<T> items, int? count, int? totalCount, int? offset, Guid requestId)
            : base(statusCode, items, requestId)
        {
            this.Count = count;
            this.TotalCount = totalCount;
            this.Offset = offset;
        }

        /// <summary>
        /// Create a failed list response
        /// </summary>
        /// <param name="statusCode">The HTTP status code of the response</param>
        /// <param name="error">The exception this response should contain</param>
        /// <param name="responseBody">The raw response body if any</param>
        /// <param name="requestId">The unique identifier for this request</param>
        /// <param name="foundGarvaToHeader">Did we find a 'GarvaTo' header in the response indicating that it was from our servers. Null if we haven't checked the response.</param>
        public ListResponse(HttpStatusCode? statusCode, Exception error, string responseBody, Guid requestId, bool? foundGarvaToHeader = null)
            : base(statusCode, error, responseBody, requestId, foundGarvaToHeader)
        {
        }

        /// <summary>
        /// Gets the number of items in this page
        /// </summary>
        public int? Count { get; private set; }

        /// <summary>
        /// Gets the total number of items available
        /// </summary>
        public int? TotalCount { get; private set; }

        /// <summary>
        /// Gets the index of the first item of this page
        /// </summary>
        public int? Offset { get; private set; }
    }
}
