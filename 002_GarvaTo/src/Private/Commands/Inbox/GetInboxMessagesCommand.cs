namespace GarvaTo.Private.Commands.Inbox
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Text;
  using GarvaTo.Commands;
  using GarvaTo.Private.Types.Inbox;
  using Newtonsoft.Json.Linq;

  /// <summary>
  /// Command which fetches all unread inbox messages for the authenticated user.
  /// </summary>
  internal class GetInboxMessagesCommand : JsonMusicClientCommand<ListResponse<InboxMessage>>
  {
    /// <summary>
    /// Gets or sets a value indicating whether unread or all inbox message should be be fetched.
    /// </summary>
    public bool? Read { private get; set; }

    /// <summary>
    /// Gets or sets the date on which the message was created after.
    /// Only messages created after this date will be fetched.
    /// </summary>
    public DateTime? StartDate { private get; set; }

    /// <summary>
    /// Gets or sets the date on which the message was created before.
    /// Only messages created before this date will be fetched.
    /// </summary>
    public DateTime? EndDate { private get; set; }

    /// <summary>
    /// Appends any Uri paths required by this command. Here we have a simple, static url path that just needs to be appended.
    /// </summary>
    /// <param name="uri">The existing valid base uri.</param>
    internal override void AppendUriPath(StringBuilder uri)
    {
      uri.AppendFormat("users/{0}/inbox/", this.UserId);
    }

    /// <summary>
    /// Builds the query string params for any derived command.
    /// </summary>
    /// <returns> Any query string params for this command.</returns>
    internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
    {
      // The paging parameters start the list; the filters are appended after them.
      var queryParams = this.GetPagingParams();

      if (this.Read != null)
      {
        // The flag is sent in lower case ("true" or "false"); if it is null, both read and unread
        // messages are left unfiltered.
        queryParams.Add(new KeyValuePair<string, string>("read", this.Read.Value.ToString().ToLowerInvariant()));
      }

      if (this.StartDate != null)
      {
        // Only the date part is sent, for example 2015-03-07; the time of day is dropped.
        queryParams.Add(new KeyValuePair<string, string>("startdate", this.StartDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
      }

      if (this.EndDate != null)
      {
        queryParams.Add(new KeyValuePair<string, string>("enddate", this.EndDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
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
    internal override ListResponse<InboxMessage> HandleRawResponse(Response<JObject> rawResponse)
    {
      return this.ListItemResponseHandler(rawResponse, this.ArrayNameItems, MessageFactory.ParseJToken);
    }
  }
}
