using System.Threading.Tasks;
using GarvaTo.Private.Commands.Gamifcation;
using GarvaTo.Private.Types.Gamification;

namespace GarvaTo
{
    public partial interface IMusicClient
    {
        /// <summary>
        /// Gets the user's game profile.
        /// </summary>
        Task<Response<IGamificationProfile>> GetProfileAsync();

        /// <summary>
        /// Sets the user's game profile and returns it as stored.
        /// </summary>
        Task<Response<IGamificationProfile>> SetProfileAsync(IGamificationProfile gamificationProfile);

        /// <summary>
        /// Finds a game profile by its user name or gamer tag.
        /// </summary>
        Task<Response<IGamificationProfile>> FindProfileAsync(string name);

        /// <summary>
        /// Gets the user's badges with their progress.
        /// </summary>
        Task<ListResponse<IBadge>> GetBadgesAsync();

        /// <summary>
        /// Gets the global leaderboard, or that of the user and their favourite users.
        /// </summary>
        Task<ListResponse<IGamificationProfile>> GetLeaderboardAsync(LeaderboardType leaderboardType = LeaderboardType.Global);

        /// <summary>
        /// Gets the user's favourite users.
        /// </summary>
        Task<ListResponse<IGamificationProfile>> GetFavouriteUsersAsync();

        /// <summary>
        /// Adds a favourite user by the hash of their id; gives the favourite users.
        /// </summary>
        Task<ListResponse<IGamificationProfile>> AddFavouriteUserAsync(string favouriteUserHash);

        /// <summary>
        /// Deletes a favourite user by the hash of their id; gives the favourite users left.
        /// </summary>
        Task<ListResponse<IGamificationProfile>> DeleteFavouriteUserAsync(string favouriteUserHash);
    }

    public sealed partial class MusicClient
    {
        #region Gamification

        public async Task<Response<IGamificationProfile>> GetProfileAsync()
        {
            var command = await this.PrepareAsync(new GetProfileCommand());
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<IGamificationProfile>> SetProfileAsync(IGamificationProfile gamificationProfile)
        {
            var command = await this.PrepareAsync(new SetProfileCommand { GamificationProfile = gamificationProfile });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<IGamificationProfile>> FindProfileAsync(string name)
        {
            var command = await this.PrepareAsync(new FindProfileCommand { Name = name });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<ListResponse<IBadge>> GetBadgesAsync()
        {
            var command = await this.PrepareAsync(new GetBadgesCommand());
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<ListResponse<IGamificationProfile>> GetLeaderboardAsync(LeaderboardType leaderboardType = LeaderboardType.Global)
        {
            var command = await this.PrepareAsync(new GetLeaderboardCommand { LeaderboardType = leaderboardType });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<ListResponse<IGamificationProfile>> GetFavouriteUsersAsync()
        {
            var command = await this.PrepareAsync(new GetFavouriteUsersCommand());
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<ListResponse<IGamificationProfile>> AddFavouriteUserAsync(string favouriteUserHash)
        {
            var command = await this.PrepareAsync(new AddFavouriteUserCommand { FavouriteUserHash = favouriteUserHash });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<ListResponse<IGamificationProfile>> DeleteFavouriteUserAsync(string favouriteUserHash)
        {
            var command = await this.PrepareAsync(new DeleteFavouriteUserCommand { FavouriteUserHash = favouriteUserHash });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        #endregion
    }
}
