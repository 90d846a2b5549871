namespace GarvaTo.Private.Commands.Inbox
{
  using System.Collections.Generic;
  using System.Net.Http;
  using System.Text;
  using GarvaTo.Commands;
  using GarvaTo.Types;

  /// <summary>
  /// Command which issues a request to mark inbox messages as seen.
  /// </summary>
  internal class MarkInboxSeenCommand : RawMusicClientCommand<Response>
  {
    /// <summary>
    /// Gets the HTTP method that should be used for this command.
    /// </summary>
    internal override HttpMethod HttpMethod
    {
      get
      {
        // A PUT to the inbox with read=true marks the messages as seen.
        return HttpMethod.Put;
      }
    }

    /// <summary>
    /// Appends any URI paths required by this command.
    /// </summary>
    /// <param name="uri">The existing valid base uri.</param>
    internal override void AppendUriPath(StringBuilder uri)
    {
      uri.AppendFormat("users/{0}/inbox/", this.UserId);
    }

    /// <summary>
    /// Builds the query string params for any derived command.
    /// </summary>
    /// <returns> Any query string params for this command.</returns>
    internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
    {
      var queryParams = new List<KeyValuePair<string, string>>();
      queryParams.Add(new KeyValuePair<string, string>("read", "true"));

      return queryParams;
    }

    /// <summary>
    /// Handles any raw string data returned as a response to a call to Music Services and translates as required.
    /// </summary>
    /// <param name="rawResponse">Raw response from Music Services.</param>
    /// <returns>A specialised response holding some Music Services specific data when required.</returns>
    internal override Response HandleRawResponse(Response<string> rawResponse)
    {
      if (rawResponse.Succeeded)
      {
        // A succeeded reply with no status code is still treated as an error.
        if (rawResponse.StatusCode.HasValue)
        {
          return new Response(rawResponse.StatusCode, this.RequestId);
        }
      }
      
      return this.ErrorResponseHandler(rawResponse);
    }
  }
}
