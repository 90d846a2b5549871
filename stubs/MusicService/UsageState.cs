// Part of the stand-in for the music web service: a user's usage-data state.
namespace GarvaTo.MusicService
{
    public sealed partial class UserState
    {
        /// <summary>When a session was last logged, by platform (users/{id}/sessions/{platform}/garvato).</summary>
        public Dictionary<string, DateTime> SessionsLogged { get; } = new Dictionary<string, DateTime>();
    }
}
