namespace Example
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;
    using Android.Content;
    using Android.Content.PM;
    using GarvaTo.Features.Player;
    using GarvaTo.Player;
    using Un4seen.Bass;

    /// <summary>
    /// Runs the libraries' jobs from the command line:
    ///   --media-url URL  --stored-file PATH  --native-lib-dir DIR
    /// </summary>
    public static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            var options = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                options[args[i]] = args[i + 1];
            }

            await RunPlayerAsync(options.GetValueOrDefault("--media-url"), options.GetValueOrDefault("--stored-file"), options.GetValueOrDefault("--native-lib-dir"));
            return 0;
        }

        /// <summary>
        /// The player's part: reads a streamed and a stored track, then starts BASS.
        /// </summary>
        private static async Task RunPlayerAsync(string mediaUrl, string storedFile, string nativeLibDir)
        {
            var files = new LocalFiles(Path.Combine(Path.GetTempPath(), "GarvaToExample"));
            var holder = new MediaPlayerDownloadHolder(files, files, files);
            if (mediaUrl != null)
            {
                await ReadTrackAsync(holder, "streamed", mediaUrl);
            }

            if (storedFile != null)
            {
                await ReadTrackAsync(holder, "stored", Path.GetFullPath(storedFile));
            }

            // The BASS registration is the user's own licence: it comes from the environment only.
            var email = Environment.GetEnvironmentVariable("BASS_REGISTRATION_EMAIL");
            var key = Environment.GetEnvironmentVariable("BASS_REGISTRATION_KEY");
            var context = new Context { ApplicationInfo = new ApplicationInfo { NativeLibraryDir = nativeLibDir } };
            try
            {
                var player = new MediaPlayerInitializeModel(context, email, key);
                Console.WriteLine(player.Initialize() ? "player started" : "player start failed: " + Bass.BASS_ErrorGetCode());
            }
            catch (ArgumentException e)
            {
                Console.WriteLine("player start refused: " + e.Message);
            }
        }

        private static async Task ReadTrackAsync(MediaPlayerDownloadHolder holder, string id, string uri)
        {
            var downloader = holder.GetDownloader(id, uri);
            long length = await downloader.GetLength();
            string contentType = await downloader.GetContentType();
            var buffer = new byte[64 * 1024];
            long total = 0;
            int read;
            while ((read = await downloader.Read(buffer, buffer.Length)) > 0)
            {
                total += read;
            }

            Console.WriteLine("{0} track {1}: length {2}, content type {3}, {4} bytes read", id, uri, length, contentType, total);
            holder.Finish(id);
        }
    }
}
