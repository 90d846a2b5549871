namespace GarvaTo.Private.Types.Views
{
    /// <summary>
    /// This class defines the types of search modes.
    /// </summary>
    public enum SearchMode
    {
        /// <summary>
        /// Free text search for the query string in any of the searchable fields.
        /// </summary>
        FreeText = 0,

        /// <summary>
        /// Free text search for the query string in the artist name field.
        /// </summary>
        Artist = 1,

        /// <summary>
        /// Free text search for the query string in the album fields.
        /// </summary>
        Album = 2,

        /// <summary>
        /// Free text search for the query string in the song name fields.
        /// </summary>
        Song = 3,

        /// <summary>
        /// Free text search for the query string in the genre name field.
        /// </summary>
        Genre = 4
    }
}
