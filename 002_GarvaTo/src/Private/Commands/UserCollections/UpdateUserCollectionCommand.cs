using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using GarvaTo.Commands;
using GarvaTo.Types;
using GarvaTo.Private.Types;

namespace GarvaTo.Private.Commands.UserCollections {
  /// <summary>
  /// Command to update a user's collection with saved songs.
  /// </summary>
  internal sealed class UpdateUserCollectionCommand : JsonMusicClientCommand<Response> {
    private const string CommandName = "UpdateUserCollectionCommand";

    internal override HttpMethod HttpMethod { get{ return HttpMethod.Put; } }
    internal override string ContentType{ get{ return "application/vnd.nokia.ent.rawmediadata+json;charset=utf-8"; } }
    
    /// <summary>Flag to say whether this is the final batch or not – the API will start to unpack and process the saved songs on the final batch.</summary>
    public bool FinalBatch { get; set; }
    
    /// <summary>The type of client being used.</summary>
    public ClientType ClientType { get; set; }

    /// <summary>List of songs to be saved in the user's collection.</summary>
    public IEnumerable<Product> Songs { get; set; }

    internal override void AppendUriPath(StringBuilder uri){
      // UserId must be assigned before the URI is built, or this throws.
      if (string.IsNullOrEmpty (UserId)){
        throw new ArgumentNullException(string.Format("{0}::UserId has not been assigned prior to execution", CommandName));
      }

      uri.AppendFormat ("users/{0}/collection/", UserId);
    }

    /// <summary>
    /// Throws when Songs is null or empty, so an empty batch is never sent, not even as the final
    /// one.
    /// </summary>
    internal override string BuildRequestBody(){
      if ((Songs == null) || (!Songs.Any())){
        throw new ArgumentNullException("Songs", "A song list must be supplied");
      }

      // finalbatch is sent as the string "true" or "false", not a JSON boolean. bool.ToString
      // gives "True" or "False", and ToLower folds the case. clienttype is the enum member name.
      var request = new JObject( 
        new JProperty ("type", "rawmediadata"), 
        new JProperty ("finalbatch", FinalBatch.ToString().ToLower()),
        new JProperty ("clienttype", ClientType.ToString()),
        BuildSongList()
      );

      return request.ToString (Newtonsoft.Json.Formatting.None);
    }

    internal override Response HandleRawResponse(Response<JObject> rawResponse){
      if (rawResponse.Succeeded){
        if (rawResponse.StatusCode.HasValue){
          // Only 202 Accepted counts as success. Any other status, including 200, goes to the
          // error handler.
          if (rawResponse.StatusCode.GetValueOrDefault() == System.Net.HttpStatusCode.Accepted && rawResponse.StatusCode.HasValue){
            // Ignore content type as technically valid to have no body.
            return new Response(rawResponse.StatusCode, RequestId);
          }
        }
      }
      return ErrorResponseHandler(rawResponse);
    }

    /// <summary>
    /// Songs with no genre or no performer are dropped without notice, and only the first genre and
    /// first performer are sent. The array can therefore be empty even though Songs was not.
    /// </summary>
    private JProperty BuildSongList(){
      var items = Songs
        .Select(s => new { Song = s, Genre = s.Genres.FirstOrDefault() }).Where(a => a.Genre != null)
        .Select(a => new { a.Song, a.Genre, Performer = a.Song.Performers.FirstOrDefault() }).Where(a => a.Performer != null)
        .Select(a => new JObject(
          new JProperty("performer", a.Performer.Name),
          new JProperty("takenfrom", a.Song.TakenFrom.Name),
          new JProperty("name", a.Song.Name),
          new JProperty("playcount", a.Song.PlayCount),
          new JProperty(ParamGenre, a.Genre.Name)));

      return new JProperty (ArrayNameItems, new JArray (items));
    }
  }
}
