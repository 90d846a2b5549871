namespace GarvaTo.Private.Commands
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Net;
  using System.Text;
  using System.Threading.Tasks;
  using GarvaTo.Commands;
  using GarvaTo.Internal;
  using GarvaTo.Private.Internal;
  using GarvaTo.Private.Types.Lyrics;
  using GarvaTo.Types;
  using Newtonsoft.Json.Linq;

  /// <summary>
  /// Attempts to retrieve lyrics for the track with the "best match" for the track details specified.
  /// </summary>
  internal sealed class GetLyricsCommand : JsonMusicClientCommand<Response<LyricsResponse>>
  {
    /// <summary>
    /// Gets or sets the artist.
    /// </summary>
    public string Artist { get; set; }

    /// <summary>
    /// Gets or sets the duration of the track in milliseconds.
    /// </summary>
    public int? Duration { get; set; }

    /// <summary>
    /// Gets or sets the entity id, which is used to help match tracks with different entity ids where TuneIn content is versioned separately to MRS.
    /// </summary>
    /// <example>01001uuco0D00000</example>
    public string EntityId { get; set; }

    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    public string Title { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the user is signed in or not, and therefore whether to send OAuth headers.
    /// This is important, because they affect the response details.
    /// </summary>
    public bool IsSignedIn { get; set; }

    /// <summary>
    /// Appends any URI paths required by this command. Here we have a simple, static url path that just needs to be appended.
    /// </summary>
    /// <param name="uri">The existing valid base uri.</param>
    internal override void AppendUriPath(StringBuilder uri)
    {
      uri.AppendFormat("products/lyrics/");
    }

    /// <summary>
    /// Builds the default set of request headers for a message.
    /// This may return null, but often returns a small set of headers such as Authentication and Unique Transaction Identifier
    /// ready to be associated with an Http request message.
    /// </summary>
    /// <returns>
    /// A dictionary of header values.
    /// </returns>
    /// <remarks>
    /// Ideally, a copy of the dictionary is returned, so that should calling code wish to modify the dictionary further, the source field isn't corrupted.
    /// </remarks>
    internal async override Task<Dictionary<string, string>> BuildRequestHeadersAsync()
    {
      // Signed-out requests get an empty header set, so no OAuth headers are sent and the service
      // answers as for an anonymous user; signed-in requests take the base command's default
      // headers.
      if (!this.IsSignedIn)
      {
        return new Dictionary<string, string>();
      }

      return await base.BuildRequestHeadersAsync();
    }

    /// <summary>
    /// Builds the query string params for any derived command.
    /// </summary>
    /// <returns> Any query string params for this command.</returns>
    internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
    {
      // Title and artist are both required; a null or empty value fails here, before any request
      // is built.
      if (string.IsNullOrEmpty(this.Title))
      {
        throw new System.ArgumentNullException("Title", "A title must be supplied");
      }

      if (string.IsNullOrEmpty(this.Artist))
      {
        throw new System.ArgumentNullException("Artist", "An artist must be supplied");
      }

      // Artist and title always come first; duration and entity id are added only when supplied.
      var queryParams = new List<KeyValuePair<string, string>>
                              {
                                new KeyValuePair<string, string>("artist", this.Artist),
                                new KeyValuePair<string, string>("title", this.Title)
                              };
      if (this.Duration.HasValue)
      {
        // Duration is sent as the whole number of milliseconds, for example 215000 for a 3:35
        // track.
        queryParams.Add("duration", this.Duration.ToString());
      }

      // An empty entity id is treated the same as null and leaves the parameter out.
      if (!string.IsNullOrEmpty(this.EntityId))
      {
        queryParams.Add(ParamId, this.EntityId);
      }

      return queryParams;
    }

    /// <summary>
    /// Handles the response from the Music Services API.
    /// </summary>
    /// <param name="rawResponse">
    /// The response provided.
    /// </param>
    /// <returns>
    /// A strongly typed Response object, which may just include status code and any RequestIds, or which
    /// may include a parsed entity.
    /// </returns>
    internal override Response<LyricsResponse> HandleRawResponse(Response<JObject> rawResponse)
    {
      if (rawResponse.Succeeded && rawResponse.StatusCode.HasValue)
      {
        // Only a succeeded reply with a status code reaches this switch; anything else goes to the
        // error handler below.
        switch (rawResponse.StatusCode.Value)
        {
          case HttpStatusCode.OK:
            // An OK reply whose content type is not JSON falls through to the error handler.
            if (this.IsValidContentType<JObject>(rawResponse))
            {
              return new Response<LyricsResponse>
                (
                  rawResponse.StatusCode,
                  LyricsResponse.FromJToken(rawResponse.Result),
                  this.RequestId
                );
            }

            break;
          // Not found is reported as success with an empty lyrics result rather than as an error.
          case HttpStatusCode.NotFound:
            {
              // The empty result holds no lyrics, which callers use to tell "no lyrics for this
              // track" from a failed call.
              var response = new LyricsResponse();
              return new Response<LyricsResponse>(rawResponse.StatusCode, response, this.RequestId);
            }
        }
      }

      return this.ItemErrorResponseHandler<LyricsResponse>(rawResponse);
    }
  }
}
