namespace GarvaTo.Private.Types.Relationships
{
    /// <summary>
    /// Defines the type of relationship between a user and a genre
    /// </summary>
    public enum GenreRelationshipType
    {
        /// <summary>
        /// Default value
        /// </summary>
        Unknown,
        
        /// <summary>
        /// Type relating to a user liking a genre
        /// </summary>
        Like
    }
}
