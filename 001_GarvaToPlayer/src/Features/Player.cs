namespace GarvaTo.Features.Player
{
    using System.IO;
    using System.Threading.Tasks;

    /// <summary>
    /// Hands out one downloader per playing track.
    /// </summary>
    public interface IMediaPlayerDownloadHolder
    {
        bool HasPendingDownloads { get; }

        IMediaPlayerDownloader GetDownloader(string id, string uri);

        void Finish(string id);
    }

    /// <summary>
    /// Downloads the bytes of one track for the media player.
    /// </summary>
    public interface IMediaPlayerDownloader
    {
        bool StreamHasExpired { get; }

        Stream Stream { get; }

        long MaxRange { set; }

        Task Initialize();

        Task Seek(long offset);

        Task<long> GetLength();

        Task<string> GetContentType();

        Task<int> Read(byte[] data, int length);

        void Cancel();
    }
}
