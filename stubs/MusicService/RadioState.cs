// Part of the stand-in for the music web service: the per-user state of play sessions and of the home screen.
using System.Text.Json.Nodes;

namespace GarvaTo.MusicService
{
    public sealed partial class UserState
    {
        /// <summary>Play sessions by id: {"name","seeds","options"?,"adparams"?} (adparams: an ads session).</summary>
        public Dictionary<string, JsonObject> PlaySessions { get; } = new Dictionary<string, JsonObject>();

        /// <summary>Home screen items the user touched, by item id: when (UTC, whole seconds).</summary>
        public Dictionary<string, DateTime> HomeTouches { get; } = new Dictionary<string, DateTime>();
    }
}
