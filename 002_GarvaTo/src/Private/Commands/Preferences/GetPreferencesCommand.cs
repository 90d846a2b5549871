namespace GarvaTo.Private.Commands.Preferences
{
  using System.Net;
  using System.Text;
  using GarvaTo.Commands;
  using GarvaTo.Private.Types.Preferences;
  using GarvaTo.Types;
  using Newtonsoft.Json.Linq;

  /// <summary>
  /// The Get Preferences command.
  /// </summary>
  internal class GetPreferencesCommand : JsonMusicClientCommand<Response<AllPreferences>>
  {
    /// <summary>
    /// Gets a value indicating whether this command requires CountryCode header.
    /// </summary>
    internal override bool RequiresCountryCode
    {
      get
      {
        return false;
      }
    }
    
    /// <summary>
    /// Appends any URI paths required by this command. Here we have a simple, static url path that just needs to be appended.
    /// </summary>
    /// <param name="uri">The existing valid base uri.</param>
    internal override void AppendUriPath(StringBuilder uri)
    {
      uri.AppendFormat("users/{0}/preferences", this.UserId);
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
    internal override Response<AllPreferences> HandleRawResponse(Response<JObject> rawResponse)
    {
      // Only 200 OK is parsed; any other status, including other successes, goes to the error
      // handler.
      if (rawResponse.Succeeded && rawResponse.StatusCode != null && rawResponse.StatusCode == HttpStatusCode.OK)
      {
        AllPreferences result = AllPreferences.ParseJToken(rawResponse.Result);
        return new Response<AllPreferences>(rawResponse.StatusCode, result, this.RequestId); 
      }
      
      return this.ItemErrorResponseHandler<AllPreferences>(rawResponse);
    } 
  }
}
