namespace GarvaTo.Private.Commands.Views
{
#region Using Directives

  using System;
  using System.Collections.Generic;
  using System.Text;

  using GarvaTo.Commands;
  using GarvaTo.Internal;
  using GarvaTo.Internal.Response;
  using GarvaTo.Private.Internal;
  using GarvaTo.Private.Views;
  using GarvaTo.Types;

  using Newtonsoft.Json.Linq;

#endregion

/// <summary>
/// View command class.
/// </summary>
internal class GetViewCommand<TView> : JsonMusicClientCommand<Response<TView>> where TView : View, new()
{
  /// <summary>
  /// private storage for view.
  /// </summary>
  private TView _view;

#region Public Properties

  /// <summary>
  /// Gets or sets the view's platform, as supported by the service.
  /// Currently this supports 'wp7' and 'w8'.  It is case insensitive.
  /// </summary>
  public string ViewsPlatform { get; set; }
  #endregion

#region Internal Properties

  /// <summary>
  /// Gets or sets a value indicating whether this is a preview request.
  /// We use this for authors to, for example, verify and view swap points in new content.
  /// </summary>
  internal bool IsPreview { get; set; }

  /// <summary>
  /// Gets the view.
  /// </summary>
  internal TView View
  {
    get
    {
      return this._view;
    }

    set
    {
      this._view = value;
    }
  }
#endregion

#region Public Methods

  /// <summary>
  /// sets additional response info, such as ServerUtcTime.
  /// </summary>
  /// <param name="responseInfo">response info.</param>
  public override void SetAdditionalResponseInfo(ResponseInfo responseInfo)
  {
    // The view must already be set; the server time from the request handler is stored on it.
    this.View.ServerUtcTime = this.RequestHandler.ServerTimeUtc;
  }
#endregion

#region Internal Methods

  /// <summary>
  /// Appends any URI paths required by this command. Here we have a simple, static url path that just needs to be appended.
  /// </summary>
  /// <param name="uri">The existing valid base uri.</param>
  internal override void AppendUriPath(StringBuilder uri)
  {
    if (string.IsNullOrWhiteSpace(this.ViewsPlatform))
    {
      throw new ArgumentException("ViewsPlatform should not be null, empty or whitespace.  Possible values include w8 or wp7.");
    }

    // Unlike the secure view, this path carries no user segment.
    uri.AppendFormat("views/music/{0}/{1}/", this.ViewsPlatform, this._view.ViewPath);
  }

  /// <summary>
  /// Builds the query string params for any derived command.
  /// </summary>
  /// <returns> Any query string params for this command.</returns>
  internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
  {
    var result = this.View.CreateQueryParams();
    if (this.IsPreview)
    {
      result.Add("mode", "preview");
    }

    return result;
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
  internal override Response<TView> HandleRawResponse(Response<JObject> rawResponse)
  {
    // A parsed view that is not of type TView becomes null through the "as" cast.
    return this.ItemResponseHandler(rawResponse, (token, settings) => this._view.FromJToken(token, settings) as TView);
  }

#endregion
}

}
