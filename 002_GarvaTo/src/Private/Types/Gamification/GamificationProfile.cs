/*
 * Holds a user's gamification profile and converts it to and from JSON through the key constants
 * below. FromJToken reads a service token and keeps the counts nullable, so an absent value
 * differs from zero. ToJObject writes back only the fields that are set, plus the two flags it
 * always includes. NextLevel and Progress are computed on each read from Level and the three point
 * values, and are never stored or serialized.
 */
using System;
using System.Globalization;
using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Gamification
{
    /// <summary>
    /// Represents a profile in gamification
    /// </summary>
    public sealed class GamificationProfile : IGamificationProfile
    {
        /// <summary>
        /// The keys are shared by FromJToken and ToJObject, so a profile written by ToJObject is
        /// read back under the same names.
        /// </summary>
        private const string PointsToNextLevelKey = "pointstonextlevel";
        private const string NextLevelPointsKey = "nextlevelpoints";
        private const string LevelPointsKey = "levelpoints";
        private const string LevelKey = "level";
        private const string AvatarKey = "avatar";
        private const string BlobKey = "blob";
        private const string ShareUriKey = "shareuri";
        private const string GenderKey = "gender";
        private const string DateOfBirthKey = "dob";
        private const string UsernameKey =  "username";
        private const string GamertagKey = "gamertag";
        private const string IsMeKey = "isme";
        private const string ParticipatingKey = "participating";
        private const string PointsKey = "points";
        private const string PlaysKey = "plays";
        private const string RankKey = "rank";
        private const string UserIdHashKey = "useridhash";
        private const string UserIdKey = "userid";

        /// <inheritdoc/>
        public string UserIdHash { get; set; }

        /// <inheritdoc/>
        public string Username { get; set; }

        /// <inheritdoc/>
        public string Gamertag { get; set; }

        /// <inheritdoc/>
        public Uri Avatar { get; set; }

        /// <inheritdoc/>
        public Uri ShareUri { get; set; }

        /// <inheritdoc/>
        public string Blob { get; set; }

        /// <inheritdoc/>
        public DateTime? DateOfBirth { get; set; }

        /// <inheritdoc/>
        public UserGender Gender { get; set; }

        /// <inheritdoc/>
        public bool IsMe { get; set; }

        /// <inheritdoc/>
        public bool Participating { get; set; }

        /// <inheritdoc/>
        public int? Plays { get; set; }

        /// <inheritdoc/>
        public int? Points { get; set; }

        /// <inheritdoc/>
        public int? PointsToNextLevel { get; set; }

        /// <inheritdoc/>
        public int? LevelPoints { get; set; }

        /// <inheritdoc/>
        public int? NextLevelPoints { get; set; }

        /// <inheritdoc/>
        public int? Level { get; set; }

        /// <inheritdoc/>
        public int? NextLevel
        {
            get
            {
                // An unknown level gives no next level rather than 1; e.g. Level 4 gives 5.
                if (this.Level == null)
                    return null;

                return this.Level + 1;
            }
        }

        /// <inheritdoc/>
        public float Progress
        {
            get
            {
                // Any missing value, NextLevelPoints of zero, or NextLevelPoints equal to
                // LevelPoints, gives 0.
                if (this.Points == null || this.NextLevelPoints == null || this.LevelPoints == null ||
                    this.NextLevelPoints.Value == 0 || this.NextLevelPoints.Value == this.LevelPoints.Value)
                    return 0;
                // Both sides are cast to float before dividing so the fraction is not truncated by
                // integer division; e.g. Points 150, LevelPoints 100 and NextLevelPoints 200 give
                // 50 / 100 = 0.5.
                var result = (float)(this.Points.Value - this.LevelPoints.Value) / (float)(this.NextLevelPoints.Value - this.LevelPoints.Value);
                // Points beyond the next threshold clamp to 1; e.g. Points 250 with the values
                // above gives 1.5, which is returned as 1.
                if (result > 1)
                    return 1;
                // Points below LevelPoints, e.g. 50 with the values above, give -0.5 and are
                // returned as 0, so the result always lies between 0 and 1.
                if (result < 0)
                    return 0;
                return result;
            }
        }

        /// <inheritdoc/>
        public int? Rank { get; set; }

        /// <inheritdoc/>
        public string UserId { get; set; }

        /// <summary>
        /// Gets a JObject representation of this gamification profile
        /// </summary>
        /// <returns>A JOject containing the key/value pairs representing the gamification profile</returns>
        public JObject ToJObject()
        {
            var obj = new JObject();

            // Each optional field is written only when it holds a value, so keys absent from the
            // source stay absent in the output and FromJToken reads them back as null.
            if (!string.IsNullOrEmpty(Username))
            {
                obj[UsernameKey] = this.Username;
            }

            if (!string.IsNullOrEmpty(Gamertag))
            {
                obj[GamertagKey] = this.Gamertag;
            }

            if (this.Avatar != null)
            {
                obj[AvatarKey] = this.Avatar;
            }

            if (!string.IsNullOrEmpty(this.Blob))
            {
                obj[BlobKey] = this.Blob;
            }

            if (this.ShareUri != null)
            {
                obj[ShareUriKey] = this.ShareUri;
            }

            if (this.DateOfBirth != null)
            {
                // The date is stored as a DateTime value, not as a preformatted string.
                obj[DateOfBirthKey] = this.DateOfBirth.Value;
            }

            // Unknown is treated as unset and omitted, matching the value FromJToken starts from
            // when the gender key is absent.
            if (Gender != UserGender.Unknown)
            {
                obj[GenderKey] = Gender.ToString();
            }

            if (Plays != null)
            {
                obj[PlaysKey] = this.Plays;
            }

            if (Points != null)
            {
                obj[PointsKey] = this.Points;
            }

            if (PointsToNextLevel != null)
            {
                obj[PointsToNextLevelKey] = this.PointsToNextLevel;
            }

            if (this.LevelPoints != null)
            {
                obj[LevelPointsKey] = LevelPoints;
            }

            if (NextLevelPoints != null)
            {
                obj[NextLevelPointsKey] = NextLevelPoints;
            }

            if (Level != null)
            {
                obj[LevelKey] = Level;
            }

            if (Rank != null)
            {
                obj[RankKey] = this.Rank;
            }

            // The two flags are written unconditionally, so false is emitted explicitly;
            // FromJToken also reads a missing flag as false.
            obj[IsMeKey] = IsMe;

            obj[ParticipatingKey] = Participating;

            return obj;
        }

        /// <summary>
        /// The item must not be null, because the first Value call dereferences it.
        /// </summary>
        internal static IGamificationProfile FromJToken(JToken item, IMusicClientSettings settings)
        {
            Uri avatar;
            Uri shareUri;
            // RelativeOrAbsolute keeps relative paths as well as absolute URIs; a missing key
            // makes TryCreate fail and leaves the field null.
            Uri.TryCreate(item.Value<string>(AvatarKey), UriKind.RelativeOrAbsolute, out avatar);
            Uri.TryCreate(item.Value<string>(ShareUriKey), UriKind.RelativeOrAbsolute, out shareUri);

            var gender = UserGender.Unknown;
            var genderToken = item[GenderKey];
            if (genderToken != null)
            {
                // The token text is parsed with Unknown as the fallback; without a gender key the
                // profile keeps Unknown.
                gender = ParseHelper.ParseEnumOrDefault(genderToken.ToString(), UserGender.Unknown);
            }

            DateTime? dateOfBirth = null;
            DateTime dob;
            var dobString = item.Value<string>(DateOfBirthKey);

            // The invariant culture keeps the accepted date format independent of the device's
            // locale; a missing key or unparsable text leaves DateOfBirth null instead of
            // DateTime.MinValue.
            if (DateTime.TryParse(dobString, CultureInfo.InvariantCulture, DateTimeStyles.None, out dob))
            {
                dateOfBirth = dob;
            }

            // The counts are read as nullable, so a missing key stays null and is not written back
            // by ToJObject.
            var result = new GamificationProfile
                         {
                             Avatar = avatar,
                             ShareUri = shareUri,
                             Blob = item.Value<string>(BlobKey),
                             Username = item.Value<string>(UsernameKey),
                             Gamertag = item.Value<string>(GamertagKey),
                             IsMe = item.Value<bool>(IsMeKey),
                             Participating = item.Value<bool>(ParticipatingKey),
                             Points = item.Value<Int32?>(PointsKey),
                             PointsToNextLevel = item.Value<Int32?>(PointsToNextLevelKey),
                             NextLevelPoints = item.Value<Int32?>(NextLevelPointsKey),
                             LevelPoints = item.Value<Int32?>(LevelPointsKey),
                             Level = item.Value<Int32?>(LevelKey),
                             Plays = item.Value<Int32?>(PlaysKey),
                             Rank = item.Value<Int32?>(RankKey),
                             UserIdHash = item.Value<string>(UserIdHashKey),
                             UserId = item.Value<string>(UserIdKey),
                             Gender = gender,
                             DateOfBirth = dateOfBirth
                         };

            return result;
        }
    }
}
