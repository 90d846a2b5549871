namespace GarvaTo.Private.Commands.Inbox
{
  using System;
  using System.Collections.Generic;
  using System.Net.Http;
  using System.Text;

  using GarvaTo.Commands;
  using GarvaTo.Types;

  using Newtonsoft.Json.Linq;

  /// <summary>
  /// Command which registers for push notifications.
  /// </summary>
  internal class RegisterForPushNotificationsCommand : RawMusicClientCommand<Response>
  {
    /// <summary>
    /// Gets or sets the IMEI.
    /// </summary>
    public string Imei { get; set; }

    /// <summary>
    /// Gets or sets the client type.
    /// </summary>
    internal NotificationClientType ClientType { get; set; }

    /// <summary>
    /// Gets or sets the application id.
    /// </summary>
    internal string AppId { get; set; }

    /// <summary>
    /// Gets or sets the URI of the platform provided push notification service endpoint.
    /// </summary>
    internal Uri NotificationToken { get; set; }

    /// <summary>
    /// Gets or sets the client version.
    /// </summary>
    internal string ClientVersion { get; set; }

    /// <summary>
    /// Gets the content type for this command.
    /// </summary>
    internal override string ContentType
    {
      get
      {
        // The service needs this device-specific media type on the registration body.
        return "application/vnd.nokia.ent.device+json; charset=utf-8";
      }
    }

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
        return HttpMethod.Post;
      }
    }

    /// <summary>
    /// Appends any URI paths required by this command. Here we have a simple, static url path that just needs to be appended.
    /// </summary>
    /// <param name="uri">The existing valid base uri.</param>
    internal override void AppendUriPath(StringBuilder uri)
    {
      // The IMEI goes into the path as given, so a null value leaves an empty segment.
      uri.AppendFormat("users/{0}/devices/{1}/notification", this.UserId, this.Imei);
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
    /// Builds the request body for a command. Generally, this is only used when the HttpVerb is POST or PUT.
    /// </summary>
    /// <returns>A fragment of JSON encoded data to be sent to MusicServices.  Should be null if no body is to be sent.</returns>
    internal override string BuildRequestBody()
    {
      JObject body = new JObject();
      // The client type is sent as its enum member name; a value that is not a defined member
      // gives null.
      body.Add("clienttype", Enum.GetName(typeof(NotificationClientType), this.ClientType));
      body.Add("appid", this.AppId);
      // NotificationToken must be set and absolute; AbsoluteUri throws on a relative URI, and a
      // null token throws here.
      body.Add("notificationtoken", this.NotificationToken.AbsoluteUri);
      body.Add("appversion", this.ClientVersion);

      return body.ToString();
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
        // Any succeeded reply counts as registered, whatever its status code.
        return new Response(rawResponse.StatusCode, this.RequestId);
      }
      
      return this.ErrorResponseHandler(rawResponse);
    } 
  }
}
