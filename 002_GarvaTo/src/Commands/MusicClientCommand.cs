using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GarvaTo.Internal;
using GarvaTo.Internal.Authorization;
using GarvaTo.Internal.Request;
using GarvaTo.Internal.Response;
using GarvaTo.Network;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Commands
{
    /// <summary>
    /// Base of every command: what a request to the service is made of and how its reply is turned into a response.
    /// </summary>
    public abstract class MusicClientCommand
    {
        #region Names

        internal const string PagingStartIndex = "startIndex";
        internal const string PagingItemsPerPage = "itemsPerPage";
        internal const string ParamLocation = "location";
        internal const string ParamCategory = "category";
        internal const string ParamOrderBy = "orderby";
        internal const string ParamSortOrder = "sortorder";
        internal const string ParamMaxItems = "maxitems";
        internal const string ParamId = "id";
        internal const string ParamGenre = "genre";
        internal const string ContentTypeJson = "application/json";

        /// <summary>
        /// Converts one JSON item of a reply into a typed item.
        /// </summary>
        public delegate T JTokenConversionDelegate<T>(JToken item, IMusicClientSettings settings);

        /// <summary>
        /// Gets the name of the array that holds the items of a list reply.
        /// </summary>
        internal string ArrayNameItems
        {
            get { return "items"; }
        }

        /// <summary>
        /// Gets the secure base URI of the service from the settings.
        /// </summary>
        internal string DefaultSecureBaseApiUri
        {
            get { return this.ClientSettings.SecureApiBaseUrl; }
        }

        #endregion

        protected MusicClientCommand()
        {
            this.RequestId = Guid.NewGuid();
            this.ItemsPerPage = 10;
        }

        #region State

        internal string UserId { get; set; }

        internal Guid RequestId { get; private set; }

        internal IMusicClientSettings ClientSettings { get; set; }

        internal IApiRequestHandler RequestHandler { get; set; }

        internal OAuth2 OAuth2 { get; set; }

        internal int StartIndex { get; set; }

        internal int ItemsPerPage { get; set; }

        #endregion

        #region Request parts

        /// <summary>
        /// Gets the content type of the request body.
        /// </summary>
        internal virtual string ContentType
        {
            get { return null; }
        }

        internal virtual HttpMethod HttpMethod
        {
            get { return HttpMethod.Get; }
        }

        internal virtual bool RequiresCountryCode
        {
            get { return true; }
        }

        internal virtual string BaseApiUri
        {
            get { return this.ClientSettings.ApiBaseUrl; }
        }

        internal virtual string BaseApiVersion
        {
            get { return "1.x/"; }
        }

        /// <summary>
        /// Gets whether the reply should carry the service's X-GarvaTo-Timestamp header.
        /// </summary>
        internal virtual bool ExpectsGarvaToHeader
        {
            get { return true; }
        }

        /// <summary>
        /// Gets whether the request is built without a territory.
        /// </summary>
        internal virtual bool UseBlankTerritory
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether the raw reply body is kept on the raw response.
        /// </summary>
        internal virtual bool ReturnResponseBodyToCaller
        {
            get { return false; }
        }

        internal virtual bool GzipRequestBody
        {
            get { return false; }
        }

        internal virtual bool FollowHttpRedirects
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a full request URI that replaces the one built from the parts; null by default.
        /// </summary>
        internal virtual Uri RawUri
        {
            get { return null; }
        }

        /// <summary>
        /// Gets whether the client id is added to the query string.
        /// </summary>
        public virtual bool IncludeRequiredQueryParameters
        {
            get { return true; }
        }

        internal virtual void AppendUriPath(StringBuilder uri)
        {
        }

        internal virtual List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            return new List<KeyValuePair<string, string>>();
        }

        internal virtual string BuildRequestBody()
        {
            return null;
        }

        /// <summary>
        /// The OAuth2 headers of the user, if any, and a JSON Accept header.
        /// </summary>
        internal virtual async Task<Dictionary<string, string>> BuildRequestHeadersAsync()
        {
            var headers = this.OAuth2 == null ? new Dictionary<string, string>() : await this.OAuth2.CreateHeadersAsync().ConfigureAwait(false);
            headers["Accept"] = ContentTypeJson;
            return headers;
        }

        /// <summary>
        /// Gives the command the headers of the reply before its body is handled.
        /// </summary>
        public virtual void SetAdditionalResponseInfo(ResponseInfo responseInfo)
        {
        }

        internal List<KeyValuePair<string, string>> GetPagingParams()
        {
            return new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>(PagingStartIndex, this.StartIndex.ToString(CultureInfo.InvariantCulture)),
                new KeyValuePair<string, string>(PagingItemsPerPage, this.ItemsPerPage.ToString(CultureInfo.InvariantCulture))
            };
        }

        #endregion

        #region Reply handling

        /// <summary>
        /// Sends this command through the request handler; the raw reply is turned into T by the handler given.
        /// </summary>
        internal Task<Response<T>> SendAsync<T>(Func<string, T> rawDataHandler, CancellationToken? cancellationToken)
        {
            return this.RequestHandler.SendRequestAsync(this, this.ClientSettings, this.BuildQueryStringParams(), rawDataHandler, null, cancellationToken);
        }

        /// <summary>
        /// Whether the reply's content type is JSON (application/json or a +json vendor type).
        /// </summary>
        internal bool IsValidContentType<T>(Response<T> response)
        {
            return response.ContentType != null && response.ContentType.IndexOf("json", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        internal Response<T> ItemErrorResponseHandler<T>(Response response)
        {
            return this.CreateErrorResponse<Response<T>>(response);
        }

        internal ListResponse<T> ListItemErrorResponseHandler<T>(Response<JObject> response)
        {
            return this.CreateErrorResponse<ListResponse<T>>(response);
        }

        internal Response ErrorResponseHandler(Response response)
        {
            return this.CreateErrorResponse<Response>(response);
        }

        /// <summary>
        /// A failed response of the given type: the status of the reply, its error (or one that tells the status), its body.
        /// </summary>
        internal TResponse CreateErrorResponse<TResponse>(Response response)
        {
            var error = response.Error ?? new ApiCallFailedException(response.StatusCode);
            return (TResponse)Activator.CreateInstance(typeof(TResponse), response.StatusCode, error, BodyOf(response), this.RequestId, response.FoundGarvaToHeader);
        }

        private static string BodyOf(Response response)
        {
            if (response.ErrorResponseBody != null)
            {
                return response.ErrorResponseBody;
            }

            var text = response as Response<string>;
            if (text != null)
            {
                return text.RawResponse ?? text.Result;
            }

            var json = response as Response<JObject>;
            if (json != null)
            {
                return json.RawResponse ?? (json.Result == null ? null : json.Result.ToString(Formatting.None));
            }

            return null;
        }

        #endregion
    }
}
