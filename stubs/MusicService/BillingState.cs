// Part of the stand-in for the music web service: a user's billing state. The stand-in only ever makes
// pending transactions; a subscription or another transaction status exists only when a test's own call sets it.
using System.Text.Json.Nodes;

namespace GarvaTo.MusicService
{
    public sealed partial class UserState
    {
        /// <summary>Subscriptions by id, as replies hold them ({"id","status","packageid","freetrial","validity"...}).</summary>
        public Dictionary<string, JsonObject> Subscriptions { get; } = new Dictionary<string, JsonObject>();

        /// <summary>Payment transactions by id ({"id","offeringid","provider","status"}); status "pending", "completed" or "failed".</summary>
        public Dictionary<string, JsonObject> Transactions { get; } = new Dictionary<string, JsonObject>();
    }
}
