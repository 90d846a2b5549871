using System;
using System.Net;

namespace GarvaTo
{
    /// <summary>
    /// A response to an API call
    /// </summary>
    public class Response
    {
        /// <summary>
        /// Create an empty response, for subclasses that fill in the status themselves
        /// </summary>
        protected Response()
        {
        }

        /// <summary>
        /// Create a succeeded response
        /// </summary>
        /// <param name="statusCode">The HTTP status code of the response</param>
        /// <param name="requestId">The unique identifier for this request</param>
        /// <param name="foundGarvaToHeader">Did we find a 'GarvaTo' header in the response indicating that it was from our servers. Null if we haven't checked the response.</param>
        /// <param name="eTag">The ETag of the response if any</param>
        public Response(HttpStatusCode? statusCode, Guid requestId, bool? foundGarvaToHeader = null, string eTag = null)
        {
            this.StatusCode = statusCode;
            this.RequestId = requestId;
            this.FoundGarvaToHeader = foundGarvaToHeader;
            this.ETag = eTag;
            this.Succeeded = true;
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
        {
            this.StatusCode = statusCode;
            this.Error = error;
            this.ErrorResponseBody = responseBody;
            this.RequestId = requestId;
            this.FoundGarvaToHeader = foundGarvaToHeader;
        }

        /// <summary>
        /// Gets the HTTP status code of the response, null when no reply came back
        /// </summary>
        public HttpStatusCode? StatusCode { get; protected set; }

        /// <summary>
        /// Gets whether the call came back with a reply that could be handled
        /// </summary>
        public bool Succeeded { get; private set; }

        /// <summary>
        /// Gets the error of a failed response
        /// </summary>
        public Exception Error { get; private set; }

        /// <summary>
        /// Gets the raw response body of a failed response if any
        /// </summary>
        public string ErrorResponseBody { get; protected set; }

        /// <summary>
        /// Gets the unique identifier for this request
        /// </summary>
        public Guid RequestId { get; private set; }

        /// <summary>
        /// Gets whether the 'GarvaTo' header was found in the response; null if not checked
        /// </summary>
        public bool? FoundGarvaToHeader { get; private set; }

        /// <summary>
        /// Gets or sets the ETag of the response
        /// </summary>
        public string ETag { get; set; }
    }
}
