namespace GarvaTo.Private.Types.Home
{
    /// <summary>
    /// Enumerates the different home item types. All of the item types are mixes or groupings of mixes and some of them such as
    /// MyMix do not need to be hardcoded into the client as they will follow a standard format. Some home items may be curated
    /// but not take the form of mixes and these will be hardcoded into the client.
    /// </summary>
    public enum HomeItemType
    {
        /// <summary>
        /// The secondary tile type is unknown. This may occur because the client is not up-to-date.
        /// </summary>
        Unknown,

        /// <summary>
        /// The secondary tile type is MyMix
        /// </summary>
        MyMix,

        /// <summary>
        /// The secondary tile type is a curated mix
        /// </summary>
        CuratedMix,

        /// <summary>
        /// The secondary tile type is an artist mix
        /// </summary>
        ArtistMix
    }
}
