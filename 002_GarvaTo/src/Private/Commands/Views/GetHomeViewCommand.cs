/*
 * Requests the home view and converts the raw JSON reply into a Response<HomeView>. Whether a
 * blank territory is used follows the view's IdentifyTerritory flag. A 200 reply with a valid
 * content type is parsed through View.FromJToken. A 404 reply that still carries a body becomes a
 * HomeView marked StoreNotFound. Any other outcome goes to ItemErrorResponseHandler.
 */
using System.Net;
using GarvaTo.Private.Views;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Commands.Views
{
    internal class GetHomeViewCommand : GetViewCommand<HomeView>
    {
        internal override bool UseBlankTerritory
        {
            get { return View.IdentifyTerritory; }
        }

        internal override Response<HomeView> HandleRawResponse(Response<JObject> rawResponse)
        {
            if (rawResponse.Succeeded && rawResponse.StatusCode.HasValue)
            {
                switch (rawResponse.StatusCode.Value)
                {
                    case HttpStatusCode.OK:
                        if (IsValidContentType(rawResponse))
                        {
                            // The parsed result is cast to HomeView, which the response type
                            // requires.
                            var view = (HomeView)View.FromJToken(rawResponse.Result, ClientSettings);
                            return new Response<HomeView>(rawResponse.StatusCode, view, RequestId, null, null);
                        }
                        break;

                    case HttpStatusCode.NotFound:
                        if (rawResponse.Result != null)
                        {
                            // The object initializer runs the parameterless constructor, so the
                            // slot mappings exist even on this not-found result.
                            var notFoundView = new HomeView { StoreNotFound = true };
                            return new Response<HomeView>(rawResponse.StatusCode, notFoundView, RequestId, null, null);
                        }
                        break;
                }
            }

            return ItemErrorResponseHandler<HomeView>(rawResponse);
        }
    }
}
