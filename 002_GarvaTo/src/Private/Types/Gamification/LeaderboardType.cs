namespace GarvaTo.Private.Types.Gamification
{
    /// <summary>
    /// The type of leaderboard to request.
    /// </summary>
    public enum LeaderboardType
    {
        /// <summary>
        /// A leaderboard for users in the user's country.
        /// </summary>
        Global,

        /// <summary>
        /// A leaderboard for only people the user is following.
        /// </summary>
        FavouriteUsers
    }
}
