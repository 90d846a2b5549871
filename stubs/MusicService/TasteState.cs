// Part of the stand-in for the music web service: the per-user state of genre taste.
using System.Text.Json.Nodes;

namespace GarvaTo.MusicService
{
    public sealed partial class UserState
    {
        /// <summary>Genre relationships by genre id: {"genre","relationtype":"like","timestamp"}.</summary>
        public Dictionary<string, JsonObject> GenreRelationships { get; } = new Dictionary<string, JsonObject>();
    }
}
