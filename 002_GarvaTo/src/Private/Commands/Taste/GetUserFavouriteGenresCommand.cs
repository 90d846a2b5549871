namespace GarvaTo.Private.Commands.Taste
{
  using System.Text;

  using GarvaTo.Commands;
  using GarvaTo.Types;

  using Newtonsoft.Json.Linq;

  /// <summary>
  /// The Get Favourite Genres.
  /// </summary>
  internal sealed class GetUserFavouriteGenresCommand : JsonMusicClientCommand<ListResponse<Genre>>
  {
    /// <summary>
    /// Appends any URI paths required by this command. Here we have a simple, static url path that just needs to be appended.
    /// </summary>
    /// <param name="uri">The existing valid base uri.</param>
    internal override void AppendUriPath(StringBuilder uri)
    {
      // Favourite genres are read from the list named by ArrayNameItems in the reply.
      uri.AppendFormat("users/{0}/genres/favourites/", this.UserId);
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
    internal override ListResponse<Genre> HandleRawResponse(Response<JObject> rawResponse)
    {
      return this.ListItemResponseHandler(rawResponse, this.ArrayNameItems, Genre.FromJToken);
    }
  }
}
