namespace GarvaTo.Player
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using GarvaTo.Features.Playback;
    using GarvaTo.Features.Player;
    using GarvaTo.Features.ClientSpecific;
    using GarvaTo.Features.Offline;
    using Un4seen.Bass;
    using GarvaTo.Features.Utilities.Logging;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using ModernHttpClient;
    using System.IO;


    internal static class Extensions
    {
        public static ErrorState ToMediaPlayerError(this BASSError bassError, bool streamingTrack)
        {
            // The streamingTrack flag splits file-format and timeout errors: for a streamed track
            // they read as network trouble, for a stored track as a bad file or an ended track.
            switch (bassError)
            {
                case BASSError.BASS_ERROR_ILLTYPE:
                case BASSError.BASS_ERROR_ILLPARAM:
                    return ErrorState.Unknown;

                case BASSError.BASS_ERROR_NONET:
                    return ErrorState.CannotStartStreamingPlayback;

                case BASSError.BASS_ERROR_MEM:
                    return ErrorState.InsufficientMemory;

                case BASSError.BASS_ERROR_FILEFORM:
                    if (streamingTrack)
                    {
                        return ErrorState.CannotStartStreamingPlayback;
                    }

                    return ErrorState.CannotPlayThisTrack;

                case BASSError.BASS_ERROR_TIMEOUT:
                    if (streamingTrack)
                    {
                        return ErrorState.LostNetworkConnection;
                    }

                    return ErrorState.Ended;

                // Any code not listed falls back the same way as a timeout.
                default:
                    if (streamingTrack)
                    {
                        return ErrorState.LostNetworkConnection;
                    }

                    return ErrorState.Ended;
            }
        }
    }

    /// <summary>
    /// Provides download functionality for streamed tracks and offline tracks.
    /// </summary>
    public class MediaPlayerDownloadHolder : IMediaPlayerDownloadHolder
    {
        private readonly Dictionary<string, IMediaPlayerDownloader> _downloaders = new Dictionary<string, IMediaPlayerDownloader>();
        private readonly IOfflinePath _offlinePath;
        private readonly IFileOperations _fileOperations;
        private readonly IOfflineTrackEncryptor _offlineTrackEncryptor;

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaPlayerDownloadHolder"/> class.
        /// </summary>
        /// <param name="offlinePath">Offline path class.</param>
        /// <param name="fileOperations">Used to interact with the file system.</param>
        /// <param name="offlineTrackEncryptor">Used to encrypt/decrypt offline located tracks.</param>
        public MediaPlayerDownloadHolder(IOfflinePath offlinePath, IFileOperations fileOperations, IOfflineTrackEncryptor offlineTrackEncryptor)
        {
            _offlineTrackEncryptor = offlineTrackEncryptor;
            _fileOperations = fileOperations;
            _offlinePath = offlinePath;
        }

        /// <summary>
        /// Gets a flag to determine if this has any pending downloads.
        /// </summary>
        public bool HasPendingDownloads
        {
            get
            {
                // The dictionary is shared between playback threads, so every access goes through
                // this lock.
                lock (_downloaders)
                {
                    return _downloaders.Count > 0;
                }
            }
        }

        /// <summary>
        /// Gets the downloader for a given stream id, streaming or offline.
        /// </summary>
        /// <param name="id">Id of the stream.</param>
        /// <param name="uri">The uri, can be a valid http address or an offline path.</param>
        /// <returns>IMediaPlayerDownloader to stream components.</returns>
        public IMediaPlayerDownloader GetDownloader(string id, string uri)
        {
            // A null id or uri yields null rather than a downloader; an empty uri is accepted and
            // treated as an offline path.
            if (string.IsNullOrEmpty(id) || uri == null)
            {
                return null;
            }

            IMediaPlayerDownloader downloader;
            lock (_downloaders)
            {
                // One downloader per id: a second request for the same id returns the existing
                // instance and ignores the new uri.
                if (!_downloaders.TryGetValue(id, out downloader))
                {
                    // Only a uri starting with "http" in any case streams over the web; anything
                    // else, including "https", goes by the same prefix test and every other string
                    // is taken as a stored file path.
                    if (uri.ToUpper().StartsWith("HTTP", StringComparison.Ordinal))
                    {
                        downloader = new HttpMediaPlayerDownloader(uri);
                    }
                    else
                    {
                        downloader = new OfflineMediaPlayerDownloader(_offlinePath, _fileOperations, _offlineTrackEncryptor, uri);
                    }

                    _downloaders[id] = downloader;
                }
            }

            return downloader;
        }

        /// <summary>
        /// Call to indicate the track has finished playing or failed.
        /// </summary>
        /// <param name="id">Id of the track that finished.</param>
        public void Finish(string id)
        {
            lock (_downloaders)
            {
                IMediaPlayerDownloader downloader;
                // Finishing an unknown or already finished id does nothing.
                if (!_downloaders.TryGetValue(id, out downloader))
                {
                    return;
                }

                // Cancel download
                downloader.Cancel();
                _downloaders.Remove(id);
            }
        }
    }

    /// <summary>
    /// Http implementation of IMediaPlayerDownloader.
    /// </summary>
    public class HttpMediaPlayerDownloader : IMediaPlayerDownloader
    {
        const int readRetryCount = 10;

        const int openRetryCount = 2;

        const int openWaitMs = 1000;

        bool _initialized;

        string _uri;

        HttpClient _client;

        HttpResponseMessage _response;

        HttpRequestMessage _request;

        Stream _stream;

        long _offset;

        long? _length;

        int _numReadRetries;

        string _contentType;

        long? _maxRange; //Used to prevent over-downloading very large songs

        /// <summary>
        ///  Initializes a new instance of the <see cref="HttpMediaPlayerDownloader"/> class.
        /// </summary>
        /// <param name="uri">Uri for stream to open.</param>
        public HttpMediaPlayerDownloader(string uri)
        {
            _uri = uri;
            // The read retry counter starts at 1 and Read retries while it is at most
            // readRetryCount, so up to 10 reconnects happen over the downloader's whole life, not
            // per read.
            _numReadRetries = 1;
            _offset = 0;
            _initialized = false;
        }

        /// <summary>
        /// Gets a flag to indicate the stream has expired. When reading, the return 403 indicates
        /// the stream has expired, if true this flag is set. This is used when the track is 
        /// preloaded by the client on resume from background playback when the stream has expired.
        /// </summary>
        public bool StreamHasExpired { get; private set; }

        /// <summary>
        /// Gets the underlying stream.
        /// </summary>
        public Stream Stream
        {
            get
            {
                return _stream;
            }
        }

        /// <summary>
        /// Gets or sets the maximum amount of data to download.
        /// </summary>
        public long MaxRange
        {
            set
            {
                _maxRange = value;
            }
        }

        /// <summary>
        /// Seek functionality for the http downloader.
        /// </summary>
        /// <param name="offset">Start of offset in bytes in stream.</param>
        /// <returns>Task.</returns>
        public Task Seek(long offset)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Initialize the downloader.
        /// </summary>
        /// <returns>Task.</returns>
        public async Task Initialize()
        {
            _initialized = await this.OpenConnection(0);
        }

        /// <summary>
        /// Used to open a connection for the given stream and track.
        /// </summary>
        /// <param name="offset">The offset in the file to open from.</param>
        /// <returns>Task.</returns>
        async Task<bool> OpenConnection(long offset)
        {
            bool isCanceled = false;
            int openRetry = 0;

            while (openRetry < openRetryCount)
            {
                try
                {
                    // The previous attempt's stream, response and client are released first.
                    _stream?.Dispose();
                    _response?.Dispose();
                    _client?.Dispose();

                    _client = new HttpClient(new NativeMessageHandler());

                    _request = new HttpRequestMessage(HttpMethod.Get, _uri);

                    // A range header is sent when resuming from a non-zero offset before the end,
                    // or whenever a maximum range is set, even at offset zero.
                    if ((offset > 0 && _length != null && _length > _offset) || (offset > 0 && _length == null) || _maxRange != null)
                    {
                        //if this try is the result of stream lost, we need to set
                        //the the end range to the max length of the file if we don't we end up
                        //downloading to the end of the file, resulting into opening a new connection
                        //for each request (track get restarted constantly)
                        var endRange = _length;

                        // With a max range of 1,000,000, offset 500,000 and a length of 3,000,000,
                        // the request asks for bytes 500,000-1,499,999. When offset plus max range
                        // reaches the length, the end stays at the file length.
                        if (_length != null && _maxRange != null && _maxRange + offset < _length)
                        {
                            endRange = _maxRange + offset - 1;
                        }
                        else if (_length == null)
                        {
                            // With the length unknown the end comes from the max range alone; if
                            // that is also unset the end is null and the range is open-ended.
                            endRange = _maxRange + offset - 1;
                        }

                        Logger.Debug(this, "OpenConnection - Adding range header {0}-{1}", offset, endRange);

                        _request.Headers.Range = new RangeHeaderValue(offset, endRange);
                    }

                    //Response content type and length will contain the total contents requested
                    _response = await _client.SendAsync(_request, HttpCompletionOption.ResponseHeadersRead);

                    //check expired here, trigger streamhasexpired flag
                    if (IsInvalidResponse())
                    {
                        // Only a 403 marks the stream as expired; other bad responses just fail
                        // the open.
                        StreamHasExpired = _response.StatusCode == System.Net.HttpStatusCode.Forbidden;

                        return false;
                    }
                    //Stream will contain the downloaded chunk only
                    _stream = await _response.Content.ReadAsStreamAsync();
                    Logger.Debug(this, "OpenConnection - stream returned");
                    // The offset advances only after a successful open, so Read resumes from the
                    // last byte that was actually delivered.
                    _offset = offset;

                    return true;
                }
                catch (OperationCanceledException)
                {
                    // Cancellation stops retrying at once instead of waiting for the next attempt.
                    isCanceled = true;
                }
                catch (Exception ex)
                {
                    Logger.Debug(this, "OpenConnection - error during OpenConnection {0}, try {1} of {2}", ex.Message, openRetry, openRetryCount);
                    openRetry++;
                }

                if (isCanceled)
                {
                    return false;
                }

                // The delay also runs after the final failed attempt, before the loop ends.
                await Task.Delay(openWaitMs);
            }

            return false;
        }

        /// <summary>
        /// Cancel the download.
        /// </summary>
        public void Cancel()
        {
            if (_client != null)
            {
                // The client is released and dropped so a later reopen builds a fresh one.
                _client.CancelPendingRequests();
                _client.Dispose();
                _client = null;
            }

            if (_response != null)
            {
                _response.Dispose();
                _response = null;
            }

            if (_stream != null)
            {
                _stream.Dispose();
                _stream = null;
            }
        }

        /// <summary>
        /// Get the length in bytes of the stream. This will initialize the downloader if it
        /// hasn't already been initialized.
        /// </summary>
        /// <returns>The length in bytes.</returns>
        public async Task<long> GetLength()
        {
            if (!_initialized)
            {
                // start download
                await Initialize();
            }

            // A failed open, or an error page in place of the track, leaves the length unknown.
            if (!_initialized)
            {
                return 0;
            }

            try
            {
                //Get content length from header
                
                //Check the content-range header, if this is valid use this 
                //for the length as it maps to the total length of the file.
                if ((_response.Content.Headers.ContentRange != null) && _response.Content.Headers.ContentRange.HasLength)
                {
                    // On a ranged response Content-Length is only the chunk size, so the total
                    // from Content-Range is preferred.
                    _length = _response.Content.Headers.ContentRange.Length;
                }
                else
                {
                    _length = _response.Content.Headers.ContentLength;
                }
                
                Logger.Debug(this, "GetLength called {0}", _length);
            }
            catch (Exception)
            {
            }

            // An unknown length is reported as 0.
            return _length ?? 0;
        }

        /// <summary>
        /// Get the content type of the downloader, this is different for streaming and offline.
        /// This will initialize the downloader if it hasn't already been initialized.
        /// </summary>
        /// <returns>The content type.</returns>
        public async Task<string> GetContentType()
        {
            if (!_initialized)
            {
                // start download
                await Initialize();
            }

            try
            {
                // A missing header or failed open leaves the previously cached content type, null
                // at first.
                _contentType = _response.Content.Headers.ContentType.ToString();
            }
            catch (Exception)
            {
            }

            return _contentType;
        }

        /// <summary>
        /// Determines if the http response is valid.
        /// </summary>
        /// <returns>True if valid, otherwise false.</returns>
        bool IsInvalidResponse()
        {
            // An HTML body on a success code is treated as invalid, as it cannot be audio.
            var result = !_response.IsSuccessStatusCode || (_response.Content != null && _response.Content.Headers != null && _response.Content.Headers.ContentType != null && _response.Content.Headers.ContentType.MediaType == "text/html");
            
            Logger.Debug(this, "{0} response. Status code:{1} ", result ? "Invalid" : "Valid", _response.StatusCode);
            return result;
        }

        /// <summary>
        /// Used to read the file or stream.
        /// </summary>
        /// <param name="data">The buffer for read data.</param>
        /// <param name="length">Number of bytes to read.</param>
        /// <returns>Number of bytes actually read.</returns>
        public async Task<int> Read(byte[] data, int length)
        {
            if (!_initialized)
            {
                // start download
                await Initialize();
            }

            Exception capturedException = null;
            int bytesread = 0;

            try
            {
                if (_stream != null)
                {
                    bytesread = await _stream.ReadAsync(data, 0, length);
                }
            }
            catch (Exception ex)
            {
                // for consistency with OfflineMediaPlayerDownloader return 0 because this indicated failure
                Logger.Debug(this, "Error during Read {0}, try {1} of {2}", ex.Message, _numReadRetries, readRetryCount);
                capturedException = ex;
            }

            // Zero bytes before the known end counts as a dropped connection; while the length is
            // null this comparison is false, so only an exception triggers a reconnect. A cancelled
            // download (no client) never reconnects.
            if (_client != null && (capturedException != null || (bytesread == 0 && _offset < _length)))
            {
                if (_numReadRetries <= readRetryCount)
                {
                    _numReadRetries++;
                    var openSuccess = await OpenConnection(_offset);

                    if (openSuccess)
                    {
                        // The retried read returns directly and advances the offset itself, so
                        // this call must not add the bytes again.
                        return await Read(data, length);
                    }
                    else
                    {
                        Logger.Debug(this, "Unable to open connection");
                    }
                }
                else
                {
                    // max retries reached
                    Logger.Error(this, "Max retries reached: {0}, read {1} if {2} for {3}", readRetryCount, _offset, _length, _uri);
                }
            }

            if (bytesread > 0)
            {
                _offset += bytesread;
            }

            return bytesread;
        }
    }

    /// <summary>
    /// Implementation of IMediaPlayerDownloader for offline located tracks.
    /// </summary>
    public class OfflineMediaPlayerDownloader : IMediaPlayerDownloader
    {
        const int readRetryCount = 5;

        const int openRetryCount = 2;

        const int openWaitMs = 1000;

        private readonly IFileOperations _fileOperations;

        private readonly IOfflineTrackEncryptor _offlineTrackEncryptor;

        string _uri; // should be a path

        readonly string _tempFileName;

        bool _initialized;

        Stream _stream;

        long _offset;


        /// <summary>
        ///  Initializes a new instance of the <see cref="OfflineMediaPlayerDownloader"/> class.
        /// </summary>
        /// <param name="offlinePath">Offline path interface.</param>
        /// <param name="fileOperations">File system access interface.</param>
        /// <param name="offlineTrackEncryptor">Offline encryption interface.</param>
        /// <param name="uri">Uri to open.</param>
        public OfflineMediaPlayerDownloader(IOfflinePath offlinePath, IFileOperations fileOperations, IOfflineTrackEncryptor offlineTrackEncryptor, string uri)
        {
            _offlineTrackEncryptor = offlineTrackEncryptor;

            _fileOperations = fileOperations;

            _uri = uri;

            _fileOperations.CreateDirectoryIfDoesntExistAsync("TempTrackPlayback/");
            // Each downloader decrypts into its own uniquely named temp file, so two tracks never
            // share one.
            _tempFileName = offlinePath.CreateTempTrackPlaybackPath(Guid.NewGuid().ToString("N"));

            _offset = 0;
        }

        /// <summary>
        /// Initializes the media player downloader.
        /// </summary>
        /// <returns>Task.</returns>
        public async Task Initialize()
        {
            _initialized = await this.OpenConnection();
        }

        /// <summary>
        /// Used to open a connection for the given stream and track.
        /// </summary>
        /// <returns>Task.</returns>
        async Task<bool> OpenConnection()
        {
            bool isCanceled = false;
            int openRetry = 0;

            while (openRetry < openRetryCount)
            {
                try
                {
                    using (Stream encryptedFile = await _fileOperations.ReadFileStreamAsync(_uri))
                    {
                        using (Stream tempFile = await _fileOperations.CreateFileWriteStreamAsync(_tempFileName))
                        {
                            // The whole stored track is decrypted to disk before playback can read
                            // any of it.
                            _offlineTrackEncryptor.PartDecryptStream(encryptedFile, tempFile);
                        }
                    }

                    _stream = await _fileOperations.ReadFileStreamAsync(_tempFileName);
                    return true;
                }
                catch (OperationCanceledException)
                {
                    isCanceled = true;
                }
                catch
                {
                    // Any failure other than cancellation is retried, once more at most.
                    openRetry++;
                }

                if (isCanceled)
                {
                    return false;
                }

                await Task.Delay(openWaitMs);
            }

            return false;
        }

        /// <summary>
        /// Used to read the file or stream.
        /// </summary>
        /// <param name="data">The buffer for read data.</param>
        /// <param name="length">Number of bytes to read.</param>
        /// <returns>Number of bytes actually read.</returns>
        public async Task<int> Read(byte[] data, int length)
        {
            if (!_initialized)
            {
                // start download
                await Initialize();
            }

            int bytesread = 0;

            try
            {
                // A failed open leaves the stream null; the exception is swallowed and the read
                // returns 0.
                bytesread = await _stream.ReadAsync(data, 0, length);
            }
            catch
            {
            }

            if (bytesread > 0)
            {
                _offset += bytesread;
            }

            return bytesread;
        }

        /// <summary>
        /// Seek functionality for the offline downloader.
        /// </summary>
        /// <param name="offset">Start of offset in bytes in stream.</param>
        /// <returns>Task.</returns>
        public Task Seek(long offset)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Get the length in bytes of the downloader media. This will initialize the downloader if it
        /// hasn't already been initialized.
        /// </summary>
        /// <returns>The length in bytes.</returns>
        public async Task<long> GetLength()
        {
            long length = 0;

            if (!_initialized)
            {
                // start download
                await Initialize();
            }

            try
            {
                length = _stream.Length;
            }
            catch
            {
            }

            return length;
        }

        /// <summary>
        /// Cancel the download.
        /// </summary>
        public void Cancel()
        {
            if (_stream != null)
            {
                _stream.Dispose();
                _stream = null;
            }

            // discard our temporary media file
            _fileOperations.DeleteAsync(this._tempFileName);
        }

        /// <summary>
        /// Get the content type of the downloader, this is different for streaming and offline.
        /// </summary>
        /// <returns>The content type.</returns>
        public Task<string> GetContentType()
        {
            // offline stream currently aac
            return Task.FromResult("audio/m4a");
        }


        /// <summary>
        /// Gets or sets the maximum amount of data to download.
        /// </summary>
        public long MaxRange
        {
            set
            {
                //This maximum range does not currently apply to offline tracks
            }
        }

        /// <summary>
        /// Gets the stream itself
        /// </summary>
        public Stream Stream
        {
            get { return this._stream; }
        }


        /// <summary>
        /// Gets a flag to indicate the stream has expired. This currently
        /// always returns false for offline tracks as they do not expire.
        /// </summary>
        public bool StreamHasExpired
        {
            get { return false; }
        }
    }
}
