// Part of the stand-in for the music web service: the per-user state of gamification.
using System.Text.Json.Nodes;

namespace GarvaTo.MusicService
{
    public sealed partial class UserState
    {
        /// <summary>The game profile fields the user set (username, gamertag, avatar, blob, shareuri, dob, gender, participating).</summary>
        public JsonObject GameProfile { get; } = new JsonObject();

        /// <summary>Id hashes of the user's favourite users, in the order added.</summary>
        public List<string> FavouriteUsers { get; } = new List<string>();
    }
}
