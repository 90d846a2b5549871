namespace GarvaTo.Private.Commands.Views
{
#region Using Directives

using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

using GarvaTo.Commands;
using GarvaTo.Private.Internal;
using GarvaTo.Private.Types.Account;
using GarvaTo.Types;

using Newtonsoft.Json.Linq;

#endregion

/// <summary>
/// Subscription view command class.
/// </summary>
internal class GetSubscriptionViewCommand : JsonMusicClientCommand<Response<Subscriptions>>
{
    /// <summary>
    /// The API version used by this command.
    /// </summary>
    internal const string ApiVersion = "2.x/";

#region Public Properties

/// <summary>
/// Gets or sets the territory.
/// </summary>
public string Territory { get; set; }

/// <summary>
/// Gets or sets mobile country code.
/// </summary>
public string Mcc { get; set; }

/// <summary>
/// Gets or sets the mobile network code.
/// </summary>
public string Mnc { get; set; }

/// <summary>
/// Gets or sets the access platform.
/// </summary>
public Platform Platform { get; set; }

#endregion

#region Internal Properties

/// <summary>
/// Gets the base api version.
/// </summary>
internal override string BaseApiVersion
{
    get
    {
        // This command calls the 2.x API instead of the default version.
        return ApiVersion;
    }
}

/// <summary>
/// Gets a value indicating whether this command requires CountryCode header.
/// </summary>
internal override bool RequiresCountryCode
{
    get { return false; }
}

#endregion

#region Internal Methods

/// <summary>
/// Appends any URI paths required by this command. Here we have a simple, static url path that just needs to be appended.
/// </summary>
/// <param name="uri">The existing valid base uri.</param>
internal override void AppendUriPath(StringBuilder uri)
{
    // A user id is required because the path is built from it.
    if (string.IsNullOrEmpty(this.UserId))
    {
        throw new InvalidOperationException("Cannot build the request URL without a valid UserId");
    }

    uri.AppendFormat("users/{0}/view", this.UserId);
}

/// <summary>
/// Builds the query string params for any derived command.
/// </summary>
/// <returns> Any query string params for this command.</returns>
internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
{
    if (string.IsNullOrEmpty(this.Territory))
    {
        // A territory is required; the mobile country and network codes are optional and left out
        // when null.
        throw new ArgumentException("Territory must be set.");
    }

    List<KeyValuePair<string, string>> queryParams = new List<KeyValuePair<string, string>>();

    queryParams.AddIfNotNull("mnc", this.Mnc);
    queryParams.AddIfNotNull("mcc", this.Mcc);
    queryParams.Add("territory", this.Territory);
    // The platform is sent as its enum name in lower case.
    queryParams.Add("platform", this.Platform.ToString().ToLowerInvariant());
    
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
internal override Response<Subscriptions> HandleRawResponse(Response<JObject> rawResponse)
{
  if (rawResponse.Succeeded && rawResponse.StatusCode.HasValue)
  {
    if (rawResponse.StatusCode.Value == HttpStatusCode.OK
      && this.IsValidContentType<JObject>(rawResponse))
    {
      return new Response<Subscriptions>
        (
          rawResponse.StatusCode,
          Subscriptions.FromJToken(rawResponse.Result, this.ClientSettings),
          this.RequestId
        );
    }
  }

  return this.ItemErrorResponseHandler<Subscriptions>(rawResponse);
}

#endregion
}
}
