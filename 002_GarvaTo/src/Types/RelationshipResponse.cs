namespace GarvaTo.Types
{
    /// <summary>
    /// Represents the response to a relationship request.
    /// </summary>
    public class RelationshipResponse
    {
        /// <summary>
        /// May be null when the relationship JSON failed to parse.
        /// </summary>
        public Relationship Relationship { get; set; }

        public bool IsArtistInCatalogue { get; set; }
    }
}
