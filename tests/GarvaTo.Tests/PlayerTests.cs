/*
 * Checks how MediaPlayerDownloadHolder hands out downloaders by key and how each reads a track. A
 * track can come over HTTP from TrackServer, with ranges, resume after a dropped connection and a
 * 403 expiry flag. It can also come from an XOR-encrypted offline file, decrypted into a temporary
 * file that Finish removes. ReadAll pulls from any downloader until Read returns 0, and the tests
 * compare what it reads with the same Track bytes. Files plays the three offline roles at once
 * over a temporary folder, and TrackServer serves one connection at a time, logging the Range
 * header of each request.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Android.Content;
using Android.Content.PM;
using GarvaTo.Features.ClientSpecific;
using GarvaTo.Features.Offline;
using GarvaTo.Features.Player;
using GarvaTo.Player;
using Xunit;

namespace GarvaTo.Tests;

public class PlayerTests
{
    /// <summary>
    /// 5000 bytes whose values vary from byte to byte, so a read that starts or resumes at the
    /// wrong offset does not match Track.
    /// </summary>
    static readonly byte[] Track = Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray();

    [Fact]
    public async Task StreamingReadsLengthTypeAndResumesByRangeAfterADrop()
    {
        // The server's first response stops after 1200 of the 5000 bytes, so the full read only
        // matches if the downloader resumes.
        using var server = new TrackServer(dropFirstAfter: 1200);
        // The three offline helpers are left null; a URL download runs without them here.
        var holder = new MediaPlayerDownloadHolder(null, null, null);
        var downloader = holder.GetDownloader("a", server.Url + "track.m4a");

        Assert.Equal(Track.Length, await downloader.GetLength());
        Assert.Equal("audio/mp4", await downloader.GetContentType());
        Assert.Equal(Track, await ReadAll(downloader));
        // The first request asked for the whole file without a Range header, and the next one
        // resumed from byte 1200.
        Assert.Null(server.Ranges[0]);
        Assert.StartsWith("bytes=1200-", server.Ranges[1]);
        // Finish releases the downloader kept under key "a", leaving no pending downloads.
        holder.Finish("a");
        Assert.False(holder.HasPendingDownloads);
    }

    [Fact]
    public async Task StreamingAsksForBoundedRangesAndMarksA403AsExpired()
    {
        using var server = new TrackServer();
        var holder = new MediaPlayerDownloadHolder(null, null, null);
        var bounded = holder.GetDownloader("a", server.Url + "track.m4a");
        // With MaxRange 2000 each request asks for at most 2000 bytes: 0-1999, then 2000-3999, and
        // so on.
        bounded.MaxRange = 2000;

        Assert.Equal(Track.Length, await bounded.GetLength());
        Assert.Equal(Track, await ReadAll(bounded));
        Assert.Equal(new[] { "bytes=0-1999", "bytes=2000-3999" }, server.Ranges.Take(2));

        var expired = holder.GetDownloader("b", server.Url + "expired");
        // A 403 is reported as length 0, by a held downloader and by a bare HttpDownloader alike.
        Assert.Equal(0, await expired.GetLength());
        Assert.Equal(0, await new HttpDownloader(server.Url + "expired").GetLength());
        Assert.Equal(0, await expired.Read(new byte[10], 10));
        Assert.True(expired.StreamHasExpired);
        // The expired flag belongs to the downloader that got the 403; the other stays unexpired.
        Assert.False(bounded.StreamHasExpired);
    }

    [Fact]
    public async Task OfflineTrackIsDecryptedToATempFileThatCancelDeletes()
    {
        var files = new Files(Directory.CreateTempSubdirectory().FullName);
        // XOR with the same key twice gives back the input, so this file decrypts to Track under
        // Files.PartDecryptStream.
        File.WriteAllBytes(Path.Combine(files.Root, "stored.bin"), Track.Select(b => (byte)(b ^ Files.Key)).ToArray());
        // One Files instance serves as the offline path, the file operations and the encryptor.
        var holder = new MediaPlayerDownloadHolder(files, files, files);
        var downloader = holder.GetDownloader("c", "stored.bin");

        Assert.Equal(Track.Length, await downloader.GetLength());
        Assert.Equal(Track, await ReadAll(downloader));
        // The decrypted copy lives in exactly one file under TempTrackPlayback while the
        // downloader is held.
        var temp = Assert.Single(Directory.GetFiles(Path.Combine(files.Root, "TempTrackPlayback")));
        holder.Finish("c");
        Assert.False(File.Exists(temp));
    }

    [Theory]
    [InlineData("", "x")]
    [InlineData("x", null)]
    public void StartUpRefusesAnEmptyRegistration(string email, string key)
    {
        // The context carries only a native library folder; the empty email or null key is what
        // the constructor rejects.
        var context = new Context { ApplicationInfo = new ApplicationInfo { NativeLibraryDir = "." } };
        Assert.Throws<ArgumentException>(() => new MediaPlayerInitializeModel(context, email, key));
    }

    static async Task<byte[]> ReadAll(IMediaPlayerDownloader downloader)
    {
        var all = new MemoryStream();
        var buffer = new byte[512];
        int read;
        // Read returning 0 marks the end. A smaller count only means the rest comes in later
        // calls.
        while ((read = await downloader.Read(buffer, buffer.Length)) > 0)
        {
            all.Write(buffer, 0, read);
        }

        return all.ToArray();
    }

    /// <summary>The app's side of offline playback: files under a root folder, XOR-encrypted.</summary>
    sealed class Files(string root) : IOfflinePath, IFileOperations, IOfflineTrackEncryptor
    {
        public const byte Key = 0x5A;

        public string Root => root;

        /// <summary>
        /// Temporary playback files go into a TempTrackPlayback folder, relative to root like every
        /// other path here.
        /// </summary>
        public string CreateTempTrackPlaybackPath(string name) => "TempTrackPlayback/" + name;

        public Task CreateDirectoryIfDoesntExistAsync(string path) => Task.FromResult(Directory.CreateDirectory(Path.Combine(root, path)));

        public Task<Stream> ReadFileStreamAsync(string path) => Task.FromResult<Stream>(File.OpenRead(Path.Combine(root, path)));

        public Task<Stream> CreateFileWriteStreamAsync(string path) => Task.FromResult<Stream>(File.Create(Path.Combine(root, path)));

        public Task DeleteAsync(string path)
        {
            File.Delete(Path.Combine(root, path));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Each byte is XORed with Key until ReadByte returns -1 at the end of input.
        /// </summary>
        public void PartDecryptStream(Stream input, Stream output)
        {
            for (int b; (b = input.ReadByte()) >= 0;)
            {
                output.WriteByte((byte)(b ^ Key));
            }
        }
    }

    /// <summary>Serves Track over HTTP on 127.0.0.1 with ranges, one connection at a time; "/expired" answers 403.</summary>
    sealed class TrackServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free loopback port, which Url reads back.
        /// </summary>
        readonly TcpListener listener = new(IPAddress.Loopback, 0);
        readonly int dropFirstAfter;

        public TrackServer(int dropFirstAfter = 0)
        {
            this.dropFirstAfter = dropFirstAfter;
            listener.Start();
            // Serve is started without awaiting; it runs until Dispose stops the listener.
            _ = Serve();
        }

        public List<string> Ranges { get; } = new();

        public string Url => $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";

        public void Dispose() => listener.Stop();

        async Task Serve()
        {
            try
            {
                while (true)
                {
                    using var client = await listener.AcceptTcpClientAsync();
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    // Only the path from the request line is used; the method is ignored.
                    var path = (await reader.ReadLineAsync()).Split(' ')[1];
                    string range = null, line;
                    // Headers are read up to the blank line, and the last Range header wins. The
                    // text after "Range:" is kept, for example "bytes=1200-".
                    while ((line = await reader.ReadLineAsync()) != "")
                    {
                        range = line.StartsWith("Range:", StringComparison.OrdinalIgnoreCase) ? line[6..].Trim() : range;
                    }

                    // A request without a Range header is logged as null.
                    Ranges.Add(range);
                    long from = 0, to = Track.Length - 1;
                    if (range != null)
                    {
                        // Dropping "bytes=" leaves "from-to". An empty end means the last byte,
                        // and a larger end is cut to it: "bytes=4000-5999" gives 4000 to 4999,
                        // 1000 bytes.
                        var ends = range[6..].Split('-');
                        from = long.Parse(ends[0]);
                        to = ends[1] == "" ? to : Math.Min(to, long.Parse(ends[1]));
                    }

                    // /expired gets a 403 with the 9-byte body "Forbidden". Other paths get 200
                    // for a whole-file request, or 206 with a Content-Range for a ranged one,
                    // always as audio/mp4.
                    var head = path == "/expired" ? "HTTP/1.1 403 Forbidden\r\nContent-Length: 9\r\n"
                        : $"HTTP/1.1 {(range == null ? "200 OK" : "206 Partial Content")}\r\nContent-Type: audio/mp4\r\nContent-Length: {to - from + 1}\r\n"
                          + (range == null ? "" : $"Content-Range: bytes {from}-{to}/{Track.Length}\r\n");
                    await stream.WriteAsync(Encoding.ASCII.GetBytes(head + "Connection: close\r\n\r\n" + (path == "/expired" ? "Forbidden" : "")));
                    if (path != "/expired")
                    {
                        // On the first request with dropFirstAfter set, only that many bytes are
                        // written against the full Content-Length. For example, 1200 of 5000, so
                        // the client sees a short body.
                        await stream.WriteAsync(Track, (int)from, Ranges.Count == 1 && dropFirstAfter > 0 ? dropFirstAfter : (int)(to - from + 1));
                    }

                    // Closing the sending side ends the body, since every response says
                    // Connection: close.
                    client.Client.Shutdown(SocketShutdown.Send);
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }
    }
}
