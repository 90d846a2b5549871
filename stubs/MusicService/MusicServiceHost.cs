// Part of the stand-in for the music web service: starts and stops it in-process (for tests).
using System.Collections.Concurrent;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace GarvaTo.MusicService
{
    public static class MusicServiceHost
    {
        private static readonly ConcurrentDictionary<string, WebApplication> Running = new ConcurrentDictionary<string, WebApplication>();

        /// <summary>Starts a new instance on a free port of 127.0.0.1 and returns its base URL, e.g. "http://127.0.0.1:PORT/".</summary>
        public static async Task<string> StartAsync()
        {
            var app = MusicServiceApp.Build(new[] { "--urls", "http://127.0.0.1:0" }, quiet: true);
            await app.StartAsync();
            var baseUrl = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First().TrimEnd('/') + "/";
            Running[baseUrl] = app;
            return baseUrl;
        }

        /// <summary>The state (users, tokens, links) of the instance at baseUrl, or null.</summary>
        public static UserStore Users(string baseUrl)
        {
            return Running.TryGetValue(baseUrl, out var app) ? app.Services.GetRequiredService<UserStore>() : null;
        }

        /// <summary>Stops the instance started at baseUrl (all instances when null).</summary>
        public static async Task StopAsync(string baseUrl = null)
        {
            foreach (var key in Running.Keys.Where(k => baseUrl == null || k == baseUrl).ToList())
            {
                if (Running.TryRemove(key, out var app))
                {
                    await app.StopAsync();
                    await app.DisposeAsync();
                }
            }
        }
    }
}
