namespace GarvaTo.Private.Types.Gamification
{
    /// <summary>
    /// The gender for a user.
    /// </summary>
    public enum UserGender
    {
        /// <summary>
        /// The gender is unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// The user is male.
        /// </summary>
        Male,

        /// <summary>
        /// The user is a female.
        /// </summary>
        Female
    }
}
