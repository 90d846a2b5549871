namespace GarvaTo.Private.Commands
{
  using System.Text;

  using GarvaTo.Commands;
  using GarvaTo.Types;

  using Newtonsoft.Json.Linq;

  /// <summary>
  /// Base command to be used for retrieval of the latest Terms and Conditions from MusicServices.
  /// </summary>
  internal class GetTsAndCsCommand : JsonMusicClientCommand<Response<TsAndCs>>
  {
    /// <summary>
    /// Gets a value indicating whether the message must also include a country code.
    /// </summary>
    internal override bool RequiresCountryCode
    {
      // Terms and conditions are fetched without a country code.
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
      uri.AppendFormat("tsandcs");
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
    internal override Response<TsAndCs> HandleRawResponse(Response<JObject> rawResponse)
    {
      // Every succeeded reply goes to the generic item handler, which handles the status and
      // parsing.
      if (rawResponse.Succeeded)
      {
        return this.ItemResponseHandler(rawResponse, TsAndCs.FromJToken);
      }

      return this.ItemErrorResponseHandler<TsAndCs>(rawResponse);
    }
  }
}
