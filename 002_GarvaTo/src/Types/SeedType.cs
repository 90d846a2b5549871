namespace GarvaTo.Types
{
    /// <summary>
    /// This class defines the types of seeds that can be used for radio.
    /// </summary>
    public enum SeedType
    {
        /// <summary>
        /// Unknown = -1 makes ArtistName 0 and so the default, not Unknown; FileId ends at 4.
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// Seed a radio station with an Artist by name.
        /// </summary>
        ArtistName,

        /// <summary>
        /// Seed a radio station with an Artist by Id.
        /// </summary>
        ArtistId,

        /// <summary>
        /// Seed a radio station with a User by Id.
        /// </summary>
        UserId,

        /// <summary>
        /// Seed a radio station with a Mix by Id.
        /// </summary>
        MixId,

        /// <summary>
        /// Seed a radio station with a file by Id.
        /// </summary>
        FileId
    }
}
