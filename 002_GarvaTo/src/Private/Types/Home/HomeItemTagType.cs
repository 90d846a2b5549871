namespace GarvaTo.Private.Types.Home
{
    /// <summary>
    /// Enumerates the tags that can be shown on a home item.
    /// </summary>
    public enum HomeItemTagType
    {
        /// <summary>
        /// None is 0, the default when no tag is set.
        /// </summary>
        None,
        Trending,
        Featured,
        HiddenGem,
        Popular,
        Genres,
        Fresh,
        ArtistMix,
        RecentlyPlayed,
        Discover,
        PickedForYou
    }
}
