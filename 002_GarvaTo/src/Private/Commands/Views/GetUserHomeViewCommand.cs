namespace GarvaTo.Private.Commands.Views
{
  using System.Linq;
  using System.Net;

  using GarvaTo.Commands;
  using GarvaTo.Private.Views;

  using Newtonsoft.Json.Linq;

  /// <summary>
  /// User Home view command class.
  /// </summary>
  internal class GetUserHomeViewCommand
    : GetSecureViewCommand<UserHomeView>
  {
    /// <summary>
    /// Gets a value indicating whether to use the blank territory value.
    /// </summary>
    internal override bool UseBlankTerritory
    {
      get
      {
        // The territory setting of the view decides whether the request uses the blank territory.
        return this.View.IdentifyTerritory;
      }
    }

    /// <summary>
    /// Gets a value indicating whether to return response body to the caller.
    /// </summary>
    internal override bool ReturnResponseBodyToCaller
    {
      get
      {
        return true;
      }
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
    internal override Response<UserHomeView> HandleRawResponse(Response<JObject> rawResponse)
    {
      if (rawResponse.Succeeded && rawResponse.StatusCode.HasValue)
      {
        switch (rawResponse.StatusCode.Value)
        {
          case HttpStatusCode.OK:
            if (this.IsValidContentType<JObject>(rawResponse))
            {
              var parsedResult =
                (UserHomeView)this.View.FromJToken(rawResponse.Result, this.ClientSettings);

              // capture new territory if different
              var territory = rawResponse.Result.Value<string>("territory");
              // An empty or missing territory in the reply leaves the parsed view's territory as
              // it was.
              if (!string.IsNullOrEmpty(territory))
              {
                parsedResult.Territory = territory;
              }

              var exclusivity = rawResponse.Result.Value<JArray>("exclusivity");
              // A missing exclusivity array becomes an empty array, so Exclusivity is never null
              // after an OK reply.
              parsedResult.Exclusivity = exclusivity != null
                ? exclusivity.Select(c => c.Value<string>()).ToArray()
                : new string[0];

              // The raw reply body is passed on to the caller as well as the parsed view.
              return new Response<UserHomeView>
                (
                  rawResponse.StatusCode,
                  parsedResult,
                  this.RequestId,
                  null,
                  rawResponse.RawResponse
                );
            }

            break;
          case HttpStatusCode.NotFound:
            // Only a not-found reply with a JSON body is taken to mean the store was not found;
            // one without a body goes to the error handler.
            if (rawResponse.Result != null)
            {
              var notFoundView = new UserHomeView { StoreNotFound = true };
              return new Response<UserHomeView>(rawResponse.StatusCode, notFoundView, this.RequestId);
            }

            break;
        }
      }

      return this.ItemErrorResponseHandler<UserHomeView>(rawResponse);
    }
  }
}
