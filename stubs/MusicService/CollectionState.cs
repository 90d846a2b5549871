// Part of the stand-in for the music web service: the per-user state of the user collection and products.
using System.Text.Json.Nodes;

namespace GarvaTo.MusicService
{
    public sealed partial class UserState
    {
        /// <summary>When each id of Collection was added (UTC).</summary>
        public Dictionary<string, DateTime> CollectionAdded { get; } = new Dictionary<string, DateTime>();

        /// <summary>Songs of the raw media batches uploaded and not yet processed (a final batch processes them).</summary>
        public List<JsonObject> UploadedSongs { get; } = new List<JsonObject>();
    }
}
