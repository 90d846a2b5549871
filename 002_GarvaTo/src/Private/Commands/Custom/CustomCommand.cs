namespace GarvaTo.Private.Commands.Custom
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Net.Http;
  using System.Threading.Tasks;

  using GarvaTo.Commands;
  using GarvaTo.Internal;

  /// <summary>
  /// Used to issue a custom request.
  /// </summary>
  /// <typeparam name="TRequest">Must implement ExternalRequestBase.</typeparam>
  internal sealed class CustomCommand<TRequest> : RawMusicClientCommand<TRequest> where TRequest : ExternalRequestBase
  {
    /// <summary>
    /// Gets or sets the external request.
    /// </summary>
    internal TRequest ExternalRequest { get; set; }

    /// <summary>
    /// Gets the content type for this command.
    /// </summary>
    internal override string ContentType
    {
      get
      {
        // The content type comes from the external request; the base class gives null unless a
        // subclass overrides it.
        return this.ExternalRequest.ContentType;
      }
    }

    /// <summary>
    /// Gets the HTTP method that should be used for this command.
    /// </summary>
    internal override HttpMethod HttpMethod
    {
      get
      {
        // The method name comes from the external request, which gives "GET" by default.
        return new HttpMethod(this.ExternalRequest.HttpMethod);
      }
    }

    /// <summary>
    /// Gets a value indicating whether this request expects the X-GarvaTo-Timestamp header to be set on responses..
    /// </summary>
    internal override bool ExpectsGarvaToHeader
    {
      get
      {
        // Custom calls do not expect the service's timestamp header in the response.
        return false;
      }
    }

    /// <summary>
    /// Gets the full absolute URI of this command. If this URI is not null, it will override the UriPath that will otherwise be built for the message by calling AppendUriPath.
    /// </summary>
    /// <exception cref="System.InvalidOperationException">
    /// Thrown if the request doesn't have a valid URI (eg if all parameters haven't been set).
    /// </exception>
    internal override System.Uri RawUri
    {
      get
      {
        // The external request's full URI, path and query together, takes the place of the path
        // normally built by AppendUriPath.
        return this.ExternalRequest.FullRequestUri;
      }
    }

    /// <summary>
    /// Builds the request body for a command. Generally, this is only used when the HttpVerb is Post or Put.
    /// </summary>
    /// <returns>A fragment of JSON encoded data to be sent to Music Services.  Should be null if no body is to be sent.</returns>
    internal override string BuildRequestBody()
    {
      return this.ExternalRequest.BuildRequestBody();
    }

    /// <summary>
    /// Builds the default set of request headers for a message as an asynchronous operation.
    /// This may return null, but often returns a small set of headers such as Authentication and Unique Transaction Identifier
    /// ready to be associated with an Http request message.
    /// </summary>
    /// <returns>A dictionary of header values.</returns>
    /// <remarks>
    /// Ideally, a copy of the dictionary is returned, so that should calling code wish to modify the dictionary further, the source field isn't corrupted.
    /// </remarks>
    internal override async Task<Dictionary<string, string>> BuildRequestHeadersAsync()
    {
      // The external request gives the starting headers; the base class makes a new dictionary on
      // each read.
      var headers = this.ExternalRequest.RequestHeaders;
      if (this.ExternalRequest.IsOAuth2 && this.OAuth2 != null)
      {
        var oAuth2Headers = await this.OAuth2.CreateHeadersAsync();
        // Only a request that is OAuth2 gets the user's OAuth2 headers, merged with its own headers.
        // ToDictionary throws if a key appears in both, so such a request must not set an OAuth2 header name itself.
        headers = headers.Concat(oAuth2Headers).ToDictionary(x => x.Key, x => x.Value);
      }

      return headers;
    }

    /// <summary>
    /// Handles any raw string data returned as a response to a call to Music Services and translates as required.
    /// </summary>
    /// <param name="rawResponse">Raw response from Music Services.</param>
    /// <returns>A specialised response holding some Music Services specific data when required.</returns>
    internal override TRequest HandleRawResponse(Response<string> rawResponse)
    {
      // The external request records the raw reply and parses it itself, and the same object is
      // then returned as the result.
      this.ExternalRequest.HandleResponseOuter(rawResponse);
      return this.ExternalRequest;
    }
  }
}
