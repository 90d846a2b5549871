namespace GarvaTo.Types
{
    /// <summary>
    /// This class defines the relationship types.
    /// </summary>
    public enum RelationshipTypes
    {
        /// <summary>
        /// Defines the relationship type of a favourite.
        /// </summary>
        Favourite = 0,
        /// <summary>
        /// Defines the relationship type of a unfavourite.
        /// </summary>
        Unfavourite = 1,
        /// <summary>
        /// Defines the relationship type of a play.
        /// </summary>
        Play = 2,
        /// <summary>
        /// Defines the relationship type of a skip.
        /// </summary>
        Skip = 3,
        /// <summary>
        /// Defines the relationship type of a seed.
        /// </summary>
        Seed = 4,
        /// <summary>
        /// Defines the relationship type of a scan.
        /// </summary>
        Scan = 5,
        /// <summary>
        /// Defines the relationship type of a buy.
        /// </summary>
        Buy = 6
    }
}
