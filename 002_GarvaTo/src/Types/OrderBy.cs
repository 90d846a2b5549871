namespace GarvaTo.Types
{
    /// <summary>
    /// This class defines the order by options used when a list of content is returned.
    /// </summary>
    public enum OrderBy
    {
        /// <summary>
        /// This is the servers default behavior if the order by option is not present in the request.
        /// </summary>
        Relevance,
        /// <summary>
        /// Name = 1 and ReleaseDate = 2; Relevance (0) is the default.
        /// </summary>
        Name,
        ReleaseDate
    }
}
