namespace GarvaTo.Private.Commands.Preferences
{
  using System.Net;
  using System.Net.Http;
  using System.Text;

  using GarvaTo.Commands;
  using GarvaTo.Types;

  using Newtonsoft.Json.Linq;

  /// <summary>
  /// Update preferences command.
  /// </summary>
  /// <typeparam name="TValue">Type of value to update.
  /// Only boolean preference values are currently supported.</typeparam>
  internal class UpdatePreferencesCommand<TValue> : RawMusicClientCommand<Response>
  {
    /// <summary>
    /// Gets or sets the preference group (eg 'marketing').
    /// </summary>
    public string Group { get; set; }

    /// <summary>
    /// Gets or sets the name of the preference.
    /// If this is null or empty, all preferences within the Group are updated.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the updated preference value.
    /// </summary>
    public TValue Value { get; set; }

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
    /// Gets the HTTP method that should be used for this command.
    /// </summary>
    internal override HttpMethod HttpMethod
    {
      get
      {
        return HttpMethod.Put;
      }
    }

    /// <summary>
    /// Appends any URI paths required by this command. Here we have a simple, static url path that just needs to be appended.
    /// </summary>
    /// <param name="uri">The existing valid base uri.</param>
    internal override void AppendUriPath(StringBuilder uri)
    {
      // With no name, the value is applied to every preference in the group; otherwise only the
      // named preference is updated.
      if (string.IsNullOrEmpty(this.Name))
      {
        uri.AppendFormat("users/{0}/preferences/{1}", this.UserId, this.Group); // update all preferences
      }
      else
      {
        uri.AppendFormat("users/{0}/preferences/{1}/{2}", this.UserId, this.Group, this.Name); // update single preference
      }
    }

    /// <summary>
    /// Builds the request body for a command. Generally, this is only used when the HttpVerb is Post or Put.
    /// </summary>
    /// <returns>A fragment of JSON encoded data to be sent to Music Services.  Should be null if no body is to be sent.</returns>
    internal override string BuildRequestBody()
    {
      JObject body = new JObject();
      // The body is {"value": ...}; JProperty must be able to turn TValue into a JSON value.
      body.Add(new JProperty("value", this.Value));

      return body.ToString();
    }

    /// <summary>
    /// Handles any raw string data returned as a response to a call to Music Services and translates as required.
    /// </summary>
    /// <param name="rawResponse">Raw response from Music Services.</param>
    /// <returns>A specialised response holding some Music Services specific data when required.</returns>
    internal override Response HandleRawResponse(Response<string> rawResponse)
    {
      // The update succeeds only on 204 No Content; any other reply, even a success code, is
      // treated as an error.
      if (rawResponse.Succeeded && rawResponse.StatusCode != null && rawResponse.StatusCode == HttpStatusCode.NoContent)
      {
        return new Response(rawResponse.StatusCode, this.RequestId);
      }

      return this.ErrorResponseHandler(rawResponse);
    }
  }
}
