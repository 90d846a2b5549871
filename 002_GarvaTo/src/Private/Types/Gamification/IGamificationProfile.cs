using System;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Gamification
{
    /// <summary>
    /// A gamification profile for a user. This players detailed information
    /// needed for the gamification section of the client.
    /// </summary>
    public interface IGamificationProfile
    {
        #region Properties

        /// <summary>
        /// Gets the xuid of the user.
        /// </summary>
        string UserId { get; }

        /// <summary>
        /// Gets the sha256 hash of the user id.
        /// </summary>
        string UserIdHash { get; }

        /// <summary>
        /// Gets the username of the user.
        /// </summary>
        string Username { get; }

        /// <summary>
        /// Gets the gamertag of the user.
        /// </summary>
        string Gamertag { get; }

        /// <summary>
        /// Gets the avatar of the user.
        /// </summary>
        Uri Avatar { get; }

        /// <summary>
        /// Gets the share URI for the user. This will link to the user's share page on garvato.
        /// </summary>
        Uri ShareUri { get; }

        /// <summary>
        /// Gets the blob associated with the user. This is currently not used in any version of the client.
        /// </summary>
        string Blob { get; }

        /// <summary>
        /// Gets the user's date of birth.
        /// </summary>
        DateTime? DateOfBirth { get; }

        /// <summary>
        /// Gets the user's gender.
        /// </summary>
        UserGender Gender { get; }

        /// <summary>
        /// Gets a value indicating whether this is the authenticated user.
        /// </summary>
        bool IsMe { get; }

        /// <summary>
        /// Gets a value indicating whether the user is participating in gamification.
        /// </summary>
        bool Participating { get; }

        /// <summary>
        /// Gets the number of plays the user performed last period.
        /// </summary>
        int? Plays { get; }

        /// <summary>
        /// Gets the number of points the user last earnt.
        /// </summary>
        int? Points { get; }

        /// <summary>
        /// Gets the number of points needed to reach the next level.
        /// </summary>
        int? PointsToNextLevel { get; }

        /// <summary>
        /// Gets the current level of the user.
        /// </summary>
        int? Level { get; }

        /// <summary>
        /// Gets the next level of the user.
        /// </summary>
        int? NextLevel { get; }

        /// <summary>
        /// Gets a value from 0-1 indicating the progress of obtaining the next level.
        /// </summary>
        float Progress { get; }

        /// <summary>
        /// Gets the last reported rank of the user.
        /// </summary>
        int? Rank { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the gamification profile as a <see cref="JObject"/> for easy serialization.
        /// </summary>
        /// <returns>The gamification profile represented as a JObject.</returns>
        /// <remarks>
        /// Clients should not rely on the formatting of the underlying JSON.
        /// </remarks>
        JObject ToJObject();

        #endregion
    }
}
