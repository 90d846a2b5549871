using Newtonsoft.Json.Linq;
using System.Net;
using GarvaTo.Commands;
using GarvaTo.Internal.Parsing;
using GarvaTo.Private.Internal;
using GarvaTo.Private.Types.UserCollection;
using System.Text;

namespace GarvaTo.Private.Commands.UserCollections {
  /// <summary>
  /// Command to retrieve a batch upload container.
  /// </summary>
  internal sealed class BrowseUserCollectionCommand : JsonMusicClientCommand<Response<BatchUploadInfo>>
  {
    internal override string ContentType{
      get {
        return "application/vnd.nokia.ent.usercollection+json";
      }
    }

    internal override void AppendUriPath(StringBuilder uri){
      uri.AppendFormat ("users/{0}/collection/", UserId);
    }

    /// <summary>
    /// Only a 200 with the expected content type or a 204 gives a result. Every other outcome,
    /// including a 200 with another content type, falls through to the item error handler.
    /// </summary>
    internal override Response<BatchUploadInfo> HandleRawResponse(Response<JObject> rawResponse){
      if (rawResponse.Succeeded){
        if (rawResponse.StatusCode.HasValue){
          switch(rawResponse.StatusCode.Value){
            case HttpStatusCode.OK:
              if (!IsValidContentType(rawResponse)){
                break; // while we have a valid 200, it doesn't have the right content-type to match what the response expects
              } 
              var responseItem = BatchUploadInfo.FromJToken(rawResponse.Result);
              return new Response<BatchUploadInfo>(rawResponse.StatusCode, responseItem, RequestId);

            // A 204 yields an empty BatchUploadInfo rather than null, so a successful response
            // always carries an object.
            case HttpStatusCode.NoContent:
              // Deliberately ignore content type as it is technically valid to include no body & therefore any content type.
              return new Response<BatchUploadInfo>(rawResponse.StatusCode, new BatchUploadInfo(), RequestId);
          }
        }
      }
      return ItemErrorResponseHandler(rawResponse);
    }

    internal override IJsonProcessor JsonProcessor {
      get { return new PropertyListJsonProcessor(); }
    }
  }
}
