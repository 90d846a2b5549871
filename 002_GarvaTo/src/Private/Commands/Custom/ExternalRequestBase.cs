namespace GarvaTo.Private.Commands.Custom
{
  using System;
  using System.Collections.Generic;

  using GarvaTo.Types;

  /// <summary>
  /// Base class for external requests.
  /// </summary>
  public abstract class ExternalRequestBase : Response
  {
    /// <summary>
    /// Gets the full request uri - that is the path AND the query string.
    /// </summary>
    /// <value>The full request URI.</value>
    public abstract Uri FullRequestUri { get; }

    /// <summary>
    /// Gets the raw response.
    /// </summary>
    /// <value>The response.</value>
    public Response<string> Response { get; internal set; }

    /// <summary>
    /// Gets the content type.
    /// </summary>
    /// <value>The content type.</value>
    public virtual string ContentType
    {
      get
      {
        return null;
      }
    }

    /// <summary>
    /// Gets the HTTP method.
    /// </summary>
    /// <value>The HTTP method.</value>
    public virtual string HttpMethod
    {
      get
      {
        return "GET";
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is OAuth2.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is OAuth2; otherwise, <c>false</c>.
    /// </value>
    public virtual bool IsOAuth2
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Gets the request headers.
    /// </summary>
    /// <value>The request headers.</value>
    public virtual Dictionary<string, string> RequestHeaders
    {
      get
      {
        return new Dictionary<string, string>();
      }
    }
    
    /// <summary>
    /// Handles the response from MS, and stores the outer layer for use in the decorated inner decorator.
    /// </summary>
    /// <param name="response">The response.</param>
    public void HandleResponseOuter(Response<string> response)
    {
      // The raw reply, status and error body are copied onto this object before HandleResponse
      // runs, so subclasses can read them while parsing.
      this.Response = response;
      this.StatusCode = response.StatusCode;
      this.ErrorResponseBody = response.ErrorResponseBody;
      this.HandleResponse(response);
    }

    /// <summary>
    /// Handles the response from the HTTP call.
    /// </summary>
    /// <param name="response">The response.</param>
    protected abstract void HandleResponse(Response<string> response);

    /// <summary>
    /// Builds the request body.
    /// </summary>
    /// <returns>
    /// The request body or null.
    /// </returns>
    public virtual string BuildRequestBody()
    {
      return null;
    }
  }
}
