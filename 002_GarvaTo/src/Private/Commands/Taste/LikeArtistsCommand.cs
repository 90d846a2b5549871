namespace GarvaTo.Private.Commands.Taste
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Net;
  using System.Net.Http;
  using System.Text;

  using GarvaTo.Commands;
  using GarvaTo.Types;

  using Newtonsoft.Json.Linq;

  /// <summary>
  /// A command to save a like against a single Music service entity.
  /// </summary>
  internal class LikeArtistsCommand : RawMusicClientCommand<Response<bool>>
  {
    /// <summary>
    /// Gets or sets the list of entityIds.
    /// </summary>
    public List<string> EntityIds { get; set; }

    internal override HttpMethod HttpMethod { get { return HttpMethod.Post; } }

    internal override string ContentType { get { return "application/vnd.garvato.idlist+json"; } }

    /// <summary>
    /// Appends any Uri paths required by this command. Here we have a simple, static url path that just needs to be appended.
    /// </summary>
    /// <param name="uri">The existing valid base uri.</param>
    internal override void AppendUriPath(StringBuilder uri)
    {
      uri.AppendFormat("users/{0}/taste/subjecttypes/musicartist/relationships/like", this.UserId);
    }

    /// <summary>
    /// Builds the request body for a command. Generally, this is only used when the HttpVerb is POST or PUT.
    /// </summary>
    /// <returns>A fragment of JSON encoded data to be sent to MusicServices.  Should be null if no body is to be sent.</returns>
    internal override string BuildRequestBody()
    {
      JObject json = new JObject();
      json.Add(new JProperty("type", "idlist"));
      // EntityIds must not be null; each id is sent as a string in the JSON array.
      json.Add(new JProperty("ids", new JArray(this.EntityIds.Select(v => v.ToString()))));

      // The body is written as compact, unindented JSON.
      return json.ToString(Newtonsoft.Json.Formatting.None);
    }

    internal override Response<bool> HandleRawResponse(Response<string> rawResponse)
    {
      if (rawResponse.Succeeded)
      {
        if (rawResponse.StatusCode.HasValue)
        {
          // A succeeded reply other than 200 OK still gives a response, with the value false
          // instead of an error.
          if (rawResponse.StatusCode != HttpStatusCode.OK)
          {
            return new Response<bool>(rawResponse.StatusCode, false, this.RequestId);
          }

          return new Response<bool>(rawResponse.StatusCode, true, this.RequestId);
        }
      }

      return this.ItemErrorResponseHandler<bool>(rawResponse);
    }
  }
}
