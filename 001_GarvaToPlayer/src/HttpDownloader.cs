using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using GarvaTo.Features.Utilities.Logging;
using ModernHttpClient;

namespace GarvaTo.Player
{
    /// <summary>
    /// HttpDownloader opens an HTTP connection to a url and downloads the headers and stream of a track
    /// It can be told to start the download at a particular byte offset from the start of the stream by
    /// requesting a range from that offset.
    /// This is used by AudioTrack to enable the use of a single HTTP stream for the whole track, which makes seek fast
    /// whilst remaining compatible with the PlayerFramework buffering model.
    ///  - GetLength allows you to read the Content Length header and
    /// - Read lets you request bytes from the stream
    /// </summary>
    class HttpDownloader
    {
        // we allow up to 5 retries on a stream if the read fails
        // we allow 2 retries with a 1 second wait to open a connection
        // we implement our own retry logic and don't retry cancelled requests.
        // This prevents a stutter / pause when waiting to open a connection
        private const int readRetryCount = 5;
        private const int openRetryCount = 2;
        private const int openWaitMs = 1000;

        private bool _initialized;
        private readonly string _uri;
        private HttpClient _client;
        private HttpResponseMessage _response;
        private HttpRequestMessage _request;

        // The stream returned on successfully opening the connection.
        private Stream _stream;

        // The byte offset (the number of bytes read so far from the start of the stream)
        private long _offset;

        // The length of the stream as returned by the HTTP Content-Length header
        private long _length;
        private int _numReadRetries;

        // The constructor simply sets member variables, it doesn't attempt to open an HTTP connection.
        internal HttpDownloader(string uri)
        {
            _uri = uri;
            // The count starts at 1 so the log shows attempts counted from one.
            _numReadRetries = 1;
            _offset = 0;
            _initialized = false;
        }

        /// <summary>
        /// Opens the connection to the url specified in the uri parameter, reading only the headers up front.
        /// </summary>
        private async Task Initialise()
        {
            // _initialized stays false when the open fails, so the next GetLength or Read tries to
            // open again.
            _initialized = await OpenConnection();
        }

        /// <summary>
        /// Opens the connection starting at the given offset (0 by default).
        /// </summary>
        private async Task<bool> OpenConnection(long offset = 0)
        {
            Logger.Debug(this, "OpenConnection called");

            bool cancelled = false;
            int retryCount = 0;

            // we will retry this we need to cater for timeouts because the remote server might still be warming up.
            // if we get a timeout; we retry once more after a short wait
            while (retryCount < openRetryCount)
            {
                try
                {
                    // the previous attempt's stream, response and client are released first
                    _stream?.Dispose();
                    _response?.Dispose();
                    _client?.Dispose();

                    // use a messagehandler to ensure the correct network settings are observed 
                    _client = new HttpClient(new NativeMessageHandler());
                    _request = new HttpRequestMessage(HttpMethod.Get, _uri);

                    if (offset > 0)
                    {
                        Logger.Debug(this, "OpenConnection - Adding range header {0}-", offset);
                        // The range is open-ended, so it runs to the last byte whether or not
                        // GetLength has run: a 1000-byte track resumed at 400 asks for bytes 400-999.
                        _request.Headers.Range = new RangeHeaderValue(offset, null);
                    }

                    _response = await _client.SendAsync(_request, HttpCompletionOption.ResponseHeadersRead);
                    
                    // we want to validate if we have reached garvato and accessed a valid playback url
                    if (IsInvalidResponse())
                    {
                        // An invalid response returns false straight away without any retry,
                        // unlike an exception, which is retried.
                        return false;
                    }

                    // make the actual connection
                    _stream = await _response.Content.ReadAsStreamAsync();

                    // ok; we've connected to the server and accessed a valid playback url
                    // move on from here
                    Logger.Debug(this, "OpenConnection - stream returned");

                    // Resetting the offset here keeps later Read calls counting from where the new
                    // range begins.
                    _offset = offset;

                    return true;
                }
                catch (OperationCanceledException)
                {
                    // there is no point in retrying a cancelled HTTP request
                    // don't do the retry logic
                    cancelled = true;
                }
                catch (Exception e)
                {
                    // anything else is fair game for retry logic
                    Logger.Debug(this, "OpenConnection - error during OpenConnection {0}, try {1} of {2}", e.Message, retryCount, openRetryCount);
                    // Only non-cancellation errors count towards openRetryCount, so with a limit
                    // of 2 there are at most two attempts, each followed by a 1 second wait.
                    retryCount++;
                }

                // if it's been cancelled since we last retried; stop trying to retry to open the connection
                if (cancelled)
                {
                    // A cancelled request ends the loop at once and skips the wait, so cancelling
                    // never waits the extra second.
                    return false;
                }

                // ok; something else went wrong... wait a second and try again
                await Task.Delay(openWaitMs);
            }

            // Reached only when every attempt threw.
            return false;
        }

        /// <summary>
        /// Cancel the HTTP download. This is used in cases where the track is no longer required and we want to prevent
        /// any further network traffic or processing
        /// </summary>
        internal void Cancel()
        {
            if (_client != null)
            {
                _client.CancelPendingRequests();
                // Clearing the client means a later reopen builds a new one; the current stream
                // and response are left as they are.
                _client = null;
            }
        }

        /// <summary>
        /// Gets the length of the stream as returned by the content length header
        /// </summary>
        /// <returns>the length of the track</returns>
        internal async Task<long> GetLength()
        {
            if (!_initialized)
            {
                await Initialise();
            }

            // A failed open, an error page or a missing Content-Length header gives a length of 0.
            _length = _initialized ? _response.Content.Headers.ContentLength ?? 0 : 0;
            Logger.Debug(this, "GetLength called {0}", _length);

            return _length;
        }

        /// <summary>
        /// GarvaTo will redirect invalid playback urls to a load of rubbish ... this checks if we got something invalid
        /// We are waiting for this proactive test for invalid playback urls as it's not obvious from the HTTP response that something invalid has occurred
        /// </summary>
        private bool IsInvalidResponse()
        {
            // A non-success status, or an HTML body in place of audio, is treated as a bad
            // playback link; a missing content type counts as valid.
            var invalidResponse = (!_response.IsSuccessStatusCode) ||
                                  (_response.Content != null && _response.Content.Headers != null &&
                                   _response.Content.Headers.ContentType != null &&
                                   _response.Content.Headers.ContentType.MediaType == "text/html");

            Logger.Debug(this, "{0} response. Status code:{1} ", invalidResponse ? "Invalid" : "Valid", _response.StatusCode);

            return invalidResponse;
        }

        /// <summary>
        /// Reads the requested number of bytes from the stream. If we have a problem trying to do the read
        /// we have the option to retry by opening the connection again from the last successfully read byte position
        /// </summary>
        /// <param name="data">the buffer to copy received bytes into</param>
        /// <param name="length">the number of bytes to read and store in the data buffer</param>
        /// <returns>the number of bytes read successfully</returns>
        internal async Task<int> Read(byte[] data, int length)
        {
            if (!_initialized)
            {
                await Initialise();
            }

            Exception exception = null;
            int result = 0;

            // try to read a chunk of bytes from the stream into the local data buffer
            try
            {
                result = await _stream.ReadAsync(data, 0, length);
            }
            catch (OperationCanceledException)
            {
                // a cancelled read is not retried, as Cancel is meant to stop all network traffic
                throw;
            }
            catch (Exception e)
            {
                Logger.Debug(this, "Error during Read {0}, try {1} of {2}", e.Message, _numReadRetries, readRetryCount);
                exception = e;
            }

            // if we got an error during read, we do the retry logic
            if (exception != null)
            {
                // _numReadRetries starts at 1 and is never reset, so the limit of 5 covers the
                // whole download rather than each read, allowing up to five reopen attempts in
                // total.
                if (_numReadRetries <= readRetryCount)
                {
                    _numReadRetries++;

                    // attempt to re-open the connection to the stream from the last read byte
                    if (await OpenConnection(_offset))
                    {
                        // we've successfully re-opened; try the read again ... with any luck it will work the second time
                        return await Read(data, length);
                    }

                    Logger.Debug(this, "Unable to open connection");
                }
                else
                {
                    Logger.Debug(this, "Max retries reached: {0}", readRetryCount);
                }

                // The read error is passed on, so the caller can tell it from the end of the stream.
                throw exception;
            }

            _offset += result;

            return result;
        }
    }
}
