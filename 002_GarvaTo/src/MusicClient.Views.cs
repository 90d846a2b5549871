using System.Threading.Tasks;
using GarvaTo.Private.Commands.Home;
using GarvaTo.Private.Commands.Views;
using GarvaTo.Private.Types.Account;
using GarvaTo.Private.Types.Home;
using GarvaTo.Private.Views;
using GarvaTo.Types;

namespace GarvaTo
{
    public partial interface IMusicClient
    {
        /// <summary>
        /// Gets a view of the service (artist, store, genre, mixes...), its slots filled into the view given.
        /// </summary>
        Task<Response<TView>> GetViewAsync<TView>(TView view) where TView : View, new();

        /// <summary>
        /// Gets a view of the service for the signed-in user, its slots filled into the view given.
        /// </summary>
        Task<Response<TView>> GetSecureViewAsync<TView>(TView view) where TView : View;

        /// <summary>
        /// Gets the home view of the territory; a territory without a store gives StoreNotFound.
        /// </summary>
        Task<Response<HomeView>> GetHomeViewAsync(HomeView view);

        /// <summary>
        /// Gets the signed-in user's home view, with the territory and exclusivity found and the raw body.
        /// </summary>
        Task<Response<UserHomeView>> GetUserHomeViewAsync(UserHomeView view);

        /// <summary>
        /// Gets the subscription offerings and upsells for the signed-in user in a territory.
        /// </summary>
        Task<Response<Subscriptions>> GetSubscriptionViewAsync(string territory, Platform platform, string mcc = null, string mnc = null);

        /// <summary>
        /// Gets the user's home screen; with a timestamp, only what changed since then.
        /// </summary>
        Task<Response<HomeResponse>> GetHomescreenAsync(HomeRequest request);

        /// <summary>
        /// Tells the service that the user touched a home screen item; gives the home screen back.
        /// </summary>
        Task<Response<HomeResponse>> TouchHomescreenItemAsync(string itemId);
    }

    public sealed partial class MusicClient
    {
        #region Views

        public async Task<Response<TView>> GetViewAsync<TView>(TView view) where TView : View, new()
        {
            var command = await this.PrepareAsync(new GetViewCommand<TView> { View = view, ViewsPlatform = _settings.ViewsPlatform, IsPreview = _settings.IsPreview });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<TView>> GetSecureViewAsync<TView>(TView view) where TView : View
        {
            var command = await this.PrepareAsync(new GetSecureViewCommand<TView> { View = view, ViewsPlatform = _settings.ViewsPlatform, IsPreview = _settings.IsPreview });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<HomeView>> GetHomeViewAsync(HomeView view)
        {
            var command = await this.PrepareAsync(new GetHomeViewCommand { View = view, ViewsPlatform = _settings.ViewsPlatform, IsPreview = _settings.IsPreview });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<UserHomeView>> GetUserHomeViewAsync(UserHomeView view)
        {
            var command = await this.PrepareAsync(new GetUserHomeViewCommand { View = view, ViewsPlatform = _settings.ViewsPlatform, IsPreview = _settings.IsPreview });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<Subscriptions>> GetSubscriptionViewAsync(string territory, Platform platform, string mcc = null, string mnc = null)
        {
            var command = await this.PrepareAsync(new GetSubscriptionViewCommand { Territory = territory, Platform = platform, Mcc = mcc, Mnc = mnc });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        #endregion

        #region Home screen

        public async Task<Response<HomeResponse>> GetHomescreenAsync(HomeRequest request)
        {
            var command = await this.PrepareAsync(new GetHomescreenCommand { Request = request });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<HomeResponse>> TouchHomescreenItemAsync(string itemId)
        {
            var command = await this.PrepareAsync(new TouchHomescreenItemCommand { ItemId = itemId });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        #endregion
    }
}
