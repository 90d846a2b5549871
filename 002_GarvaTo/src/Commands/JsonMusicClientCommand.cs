using System.Threading;
using System.Threading.Tasks;
using GarvaTo.Internal.Parsing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Commands
{
    /// <summary>
    /// A command whose reply body is parsed as a JSON object.
    /// </summary>
    /// <typeparam name="TResult">The type of the command's response</typeparam>
    public abstract class JsonMusicClientCommand<TResult> : MusicClientCommand
    {
        /// <summary>
        /// Gets the processor that reads the lists of a reply.
        /// </summary>
        internal virtual IJsonProcessor JsonProcessor
        {
            get { return new NamedItemListJsonProcessor(); }
        }

        internal abstract TResult HandleRawResponse(Response<JObject> rawResponse);

        internal TResult ItemErrorResponseHandler(Response response)
        {
            return this.CreateErrorResponse<TResult>(response);
        }

        /// <summary>
        /// Parses the root of a succeeded JSON reply as one item; anything else is an error response.
        /// </summary>
        internal Response<T> ItemResponseHandler<T>(Response<JObject> rawResponse, JTokenConversionDelegate<T> converter)
        {
            if (IsJsonSuccess(rawResponse))
            {
                return new Response<T>(rawResponse.StatusCode, rawResponse.ContentType, converter(rawResponse.Result, this.ClientSettings), this.RequestId, rawResponse.FoundGarvaToHeader, rawResponse.RawResponse);
            }

            return this.ItemErrorResponseHandler<T>(rawResponse);
        }

        /// <summary>
        /// Parses the named list of a succeeded JSON reply, with its paging; anything else is an error response.
        /// </summary>
        internal ListResponse<T> ListItemResponseHandler<T>(Response<JObject> rawResponse, string listName, JTokenConversionDelegate<T> converter)
        {
            if (IsJsonSuccess(rawResponse))
            {
                var items = this.JsonProcessor.ParseList(rawResponse.Result, listName, converter, this.ClientSettings);
                var paging = rawResponse.Result["paging"];
                return new ListResponse<T>(
                    rawResponse.StatusCode,
                    items,
                    items.Count,
                    paging == null ? null : paging.Value<int?>("total"),
                    paging == null ? null : paging.Value<int?>("startindex"),
                    this.RequestId);
            }

            return this.ListItemErrorResponseHandler<T>(rawResponse);
        }

        /// <summary>
        /// Sends the request and hands its reply, parsed as JSON, to HandleRawResponse.
        /// </summary>
        internal async Task<TResult> InvokeAsync(CancellationToken? cancellationToken = null)
        {
            return this.HandleRawResponse(await this.SendAsync(ParseJson, cancellationToken).ConfigureAwait(false));
        }

        private bool IsJsonSuccess(Response<JObject> rawResponse)
        {
            return rawResponse.Succeeded && rawResponse.Result != null && rawResponse.StatusCode.HasValue
                && (int)rawResponse.StatusCode.Value >= 200 && (int)rawResponse.StatusCode.Value < 300
                && this.IsValidContentType(rawResponse);
        }

        /// <summary>
        /// An empty body or one that is not a JSON object gives null.
        /// </summary>
        private static JObject ParseJson(string body)
        {
            if (string.IsNullOrWhiteSpace(body))
            {
                return null;
            }

            try
            {
                return JToken.Parse(body) as JObject;
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }
    }
}
