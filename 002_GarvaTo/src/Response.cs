using System;
using System.Net;

namespace GarvaTo
{
    /// <summary>
    /// A response to an API call with a return value
    /// </summary>
    /// <typeparam name="T">The type of the return value</typeparam>
    public class Response<T> : Response
    {
        /// <summary>
        /// Create a succeeded response
        /// </summary>
        /// <param name="statusCode">The HTTP status code of the response</param>
        /// <param name="result">The result of the response</param>
        /// <param name="requestId">The unique identifier for this request</param>
        /// <param name="foundGarvaToHeader">Did we find a 'GarvaTo' header in the response indicating that it was from our servers. Null if we haven't checked the response.</param>
        /// <param name="responseBody">The raw response body if any</param>
        public Response(HttpStatusCode? statusCode, T result, Guid requestId, bool? foundGarvaToHeader = null, string responseBody = null)
            : this(statusCode, null, result, requestId, foundGarvaToHeader, responseBody)
        {
        }

        /// <summary>
        /// Create a succeeded response
        /// </summary>
        /// <param name="statusCode">The HTTP status code of the response</param>
        /// <param name="contentType">The Content-Type header of the response</param>
        /// <param name="result">The result of the response</param>        
        /// <param name="requestId">The unique identifier for this request</param>
        /// <param name="foundGarvaToHeader">Did we find a 'GarvaTo' header in the response indicating that it was from our servers. Null if we haven't checked the response.</param>
        /// <param name="responseBody">The raw response body if any</param>
        public Response(HttpStatusCode? statusCode, string contentType, T result, Guid requestId, bool? foundGarvaToHeader = null, string responseBody = null)
            : base(statusCode, requestId, foundGarvaToHeader)
        {
            // The shorter success constructor passes null here, so ContentType is null unless this
            // overload is called directly.
            this.ContentType = contentType;
            // May be default(T). Result is set only by the success constructors, and the
            // failed-response constructor leaves it unset.
            this.Result = result;
            // Stored as given, and may be null. Only the success constructors set RawResponse. The
            // failed-response constructor hands its body to the base class and does not set this
            // property.
            this.RawResponse = responseBody;
        }

        /// <summary>
        /// Create a failed response
        /// </summary>
        /// <param name="statusCode">The HTTP status code of the response</param>
        /// <param name="error">The exception this response should contain</param>
        /// <param name="responseBody">The raw response body if any</param>
        /// <param name="requestId">The unique identifier for this request</param>
        /// <param name="foundGarvaToHeader">Did we find a 'GarvaTo' header in the response indicating that it was from our servers. Null if we haven't checked the response.</param>
        public Response(HttpStatusCode? statusCode, Exception error, string responseBody, Guid requestId, bool? foundGarvaToHeader = null)
            : base(statusCode, error, responseBody, requestId, foundGarvaToHeader)
        {
        }

        /// <summary>
        /// Gets the result of the call to the method in this response if there was a successful
        /// </summary>
        public T Result { get; private set; }

        /// <summary>
        /// The Raw response body if this response succeeded
        /// </summary>
        public string RawResponse { get; set; }

        /// <summary>
        /// The response content type if this response succeeded.
        /// </summary>
        internal string ContentType { get; set; }
    } 
}
