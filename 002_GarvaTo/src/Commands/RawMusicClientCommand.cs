using System.Threading;
using System.Threading.Tasks;

namespace GarvaTo.Commands
{
    /// <summary>
    /// A command whose reply body is handled as a string.
    /// </summary>
    /// <typeparam name="TResult">The type of the command's response</typeparam>
    public abstract class RawMusicClientCommand<TResult> : MusicClientCommand
    {
        internal abstract TResult HandleRawResponse(Response<string> rawResponse);

        internal TResult ItemErrorResponseHandler(Response response)
        {
            return this.CreateErrorResponse<TResult>(response);
        }

        /// <summary>
        /// Sends the request and hands its reply to HandleRawResponse.
        /// </summary>
        internal async Task<TResult> InvokeAsync(CancellationToken? cancellationToken = null)
        {
            return this.HandleRawResponse(await this.SendAsync(body => body, cancellationToken).ConfigureAwait(false));
        }
    }
}
