/*
 * Runs parts of the libraries from the command line. Main reads the arguments as flag and value
 * pairs. If "--service" is given it first runs the music-client part; the player part runs in
 * every case. Both parts hand tracks to ReadTrackAsync, which drains a downloader from a
 * MediaPlayerDownloadHolder and prints what it read. Main returns 0 whatever either part reports.
 */
namespace Example
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Android.Content;
    using Android.Content.PM;
    using GarvaTo;
    using GarvaTo.Features.Player;
    using GarvaTo.Player;
    using GarvaTo.Private.Commands;
    using GarvaTo.Private.Types.AnonAccount;
    using GarvaTo.Types;
    using Un4seen.Bass;

    /// <summary>
    /// Runs the libraries' jobs from the command line:
    ///   --service URL  --media-url URL  --stored-file PATH  --native-lib-dir DIR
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

            if (options.ContainsKey("--service"))
            {
                await RunMusicClientAsync(options["--service"]);
            }

            // A flag that is missing gives null, and RunPlayerAsync then skips that track.
            await RunPlayerAsync(options.GetValueOrDefault("--media-url"), options.GetValueOrDefault("--stored-file"), options.GetValueOrDefault("--native-lib-dir"));
            return 0;
        }

        /// <summary>
        /// The music client's part: signs in anonymously, finds an artist, reads catalogue items and lyrics, and
        /// streams a track's first media link through the player.
        /// </summary>
        private static async Task RunMusicClientAsync(string serviceUrl)
        {
            var auth = new MemoryAuth();
            var client = new MusicClient(new ExampleSettings(serviceUrl, auth));
            // Asks for an anonymous account for a fixed device id, with the AnonAll scope.
            var token = await client.GetAnonAccountAsync(new AnonUserRequestParameters { DeviceId = "example-device" }, Scope.AnonAll);
            if (!token.Succeeded)
            {
                Console.WriteLine("sign-in failed: {0} {1}", token.StatusCode, token.Error);
                return;
            }

            // auth is the same object that was passed to ExampleSettings, so setting these fields
            // signs in the requests that follow.
            auth.UserId = token.Result.UserId;
            auth.Token = token.Result.AccessToken;
            Console.WriteLine("signed in as {0}, token expires {1:u}", auth.UserId, token.Result.ExpiresUtc);

            var artists = await client.MusicArtistSuggestionsAsync("lantern");
            Console.WriteLine("artists for \"lantern\": {0}", string.Join(", ", artists.Result.Select(a => a.Id + " " + a.Name)));

            // Uses the last suggested artist and the fixed ids "c1" and "t1". Last() throws if
            // there are no suggestions.
            var items = await client.GetCatalogueItemsAsync(new[] { artists.Result.Last().Id, "c1", "t1" });
            Console.WriteLine("catalogue items: {0}", string.Join(", ", items.Result.Select(i => i.GetType().Name + " " + i.Name)));

            var lyrics = await client.GetLyricsAsync("The Lanterns", "Lighthouse");
            Console.WriteLine("lyrics of Lighthouse: {0}", lyrics.Result.Snippet);

            var media = await client.GetMediaLinksAsync(new[] { "t1" }, SoundQuality.High);
            // Takes the first URI of the first media link.
            var link = media.Result.Links.First().LinkUris.Values.First();
            Console.WriteLine("media link of t1: {0}", link);
            await ReadTrackAsync(new MediaPlayerDownloadHolder(null, null, null), "t1", link.ToString());
        }

        /// <summary>
        /// The player's part: reads a streamed and a stored track, then starts BASS.
        /// </summary>
        private static async Task RunPlayerAsync(string mediaUrl, string storedFile, string nativeLibDir)
        {
            // One LocalFiles object, rooted in a folder under the temp path, serves as all three
            // file services of the holder.
            var files = new LocalFiles(Path.Combine(Path.GetTempPath(), "GarvaToExample"));
            var holder = new MediaPlayerDownloadHolder(files, files, files);
            if (mediaUrl != null)
            {
                await ReadTrackAsync(holder, "streamed", mediaUrl);
            }

            if (storedFile != null)
            {
                // The path is made absolute, so LocalFiles' Path.Combine keeps it as it is and
                // does not put it under the temp root.
                await ReadTrackAsync(holder, "stored", Path.GetFullPath(storedFile));
            }

            // The BASS registration is the user's own licence: it comes from the environment only.
            var email = Environment.GetEnvironmentVariable("BASS_REGISTRATION_EMAIL");
            var key = Environment.GetEnvironmentVariable("BASS_REGISTRATION_KEY");
            // If "--native-lib-dir" was not given, NativeLibraryDir is null.
            var context = new Context { ApplicationInfo = new ApplicationInfo { NativeLibraryDir = nativeLibDir } };
            try
            {
                var player = new MediaPlayerInitializeModel(context, email, key);
                // If Initialize returns false, the reason shown is BASS's last error code.
                Console.WriteLine(player.Initialize() ? "player started" : "player start failed: " + Bass.BASS_ErrorGetCode());
            }
            catch (ArgumentException e)
            {
                // An ArgumentException thrown while the player is set up or started is printed and
                // does not end the run.
                Console.WriteLine("player start refused: " + e.Message);
            }
        }

        private static async Task ReadTrackAsync(MediaPlayerDownloadHolder holder, string id, string uri)
        {
            var downloader = holder.GetDownloader(id, uri);
            long length = await downloader.GetLength();
            string contentType = await downloader.GetContentType();
            // Each Read gets at most 64 × 1024 = 65536 bytes. The loop stops when Read returns 0
            // or less, and total is the sum of the reads.
            var buffer = new byte[64 * 1024];
            long total = 0;
            int read;
            while ((read = await downloader.Read(buffer, buffer.Length)) > 0)
            {
                total += read;
            }

            Console.WriteLine("{0} track {1}: length {2}, content type {3}, {4} bytes read", id, uri, length, contentType, total);
            // The holder is told that this id is finished only after the whole stream has been
            // read.
            holder.Finish(id);
        }
    }
}
