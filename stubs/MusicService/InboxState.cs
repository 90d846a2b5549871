// Part of the stand-in for the music web service: the per-user state of the inbox, devices and mid-tier playlist group.
using System.Text.Json.Nodes;

namespace GarvaTo.MusicService
{
    public sealed partial class UserState
    {
        /// <summary>Push notification registrations by device id (IMEI), as posted.</summary>
        public Dictionary<string, JsonObject> PushRegistrations { get; } = new Dictionary<string, JsonObject>();

        /// <summary>The ids of the mid-tier playlist, or null when the user has none.</summary>
        public List<string> MidTierPlaylist { get; set; }

        /// <summary>The version of the mid-tier playlist, raised by each update; its ETag is "v{version}".</summary>
        public int MidTierPlaylistVersion { get; set; }
    }
}
