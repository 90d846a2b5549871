/*
 * Holds the state every MusicClient operation shares, the caller's settings and a request handler,
 * and the preparation step each command passes through before it is sent. The constructor rejects
 * null settings. When no handler is given, it builds one from a URI builder over the settings and
 * an HttpClient-based proxy. Each operation follows one order: build a command from its arguments,
 * await PrepareAsync, then await InvokeAsync and return its response. PrepareAsync attaches the
 * settings and the handler, plus OAuth2 headers and the user id when an auth header provider
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GarvaTo.Commands;
using GarvaTo.Internal.Authorization;
using GarvaTo.Internal.Request;
using GarvaTo.Private.Commands;
using GarvaTo.Private.Commands.Account;
using GarvaTo.Private.Commands.Acquire;
using GarvaTo.Private.Commands.Collection;
using GarvaTo.Private.Commands.Media;
using GarvaTo.Private.Internal;
using GarvaTo.Private.Settings;
using GarvaTo.Private.Types;
using GarvaTo.Private.Types.Account;
using GarvaTo.Private.Types.Acquire;
using GarvaTo.Private.Types.AnonAccount;
using GarvaTo.Private.Types.Gigs;
using GarvaTo.Private.Types.Lyrics;
using GarvaTo.Private.Types.Media;
using GarvaTo.Private.Types.Sharing;
using GarvaTo.Private.Types.Update;
using GarvaTo.Types;

namespace GarvaTo
{
    /// <summary>
    /// The music client: creates each command from the caller's settings, sends it and returns its response.
    /// </summary>
    public sealed partial class MusicClient : IMusicClient
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards; every prepared command gets this
        /// same instance, and some methods also read ConsumerKey, IsPreview or ViewsPlatform from
        /// it.
        /// </summary>
        private readonly FirstPartyClientSettings _settings;
        /// <summary>
        /// Shared by all commands this client prepares; it is either the caller's handler or the
        /// default built in the constructor.
        /// </summary>
        private readonly IApiRequestHandler _requestHandler;

        /// <summary>
        /// Creates a music client over the settings given; by default requests go over HttpClient.
        /// </summary>
        /// <param name="settings">The caller's settings: base URLs, client id, country, auth provider</param>
        /// <param name="requestHandler">The request handler, if not the default one</param>
        public MusicClient(FirstPartyClientSettings settings, IApiRequestHandler requestHandler = null)
        {
            // Settings are required because the default URI builder is built over them and
            // PrepareAsync hands them to each command.
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            _settings = settings;
            // A null requestHandler selects the default, an ApiRequestHandler combining
            // ApiUriBuilderPrivate over these settings with an HttpClientRequestProxy; a
            // caller-supplied handler is used as given.
            _requestHandler = requestHandler ?? new ApiRequestHandler(new ApiUriBuilderPrivate(settings), new HttpClientRequestProxy());
        }

        /// <summary>
        /// Gives the command the settings, the request handler, the user's OAuth2 headers and user id.
        /// </summary>
        private async Task<TCommand> PrepareAsync<TCommand>(TCommand command) where TCommand : MusicClientCommand
        {
            // Overwrites whatever settings and handler the command held, so every command sent
            // through this client uses the client's own.
            command.ClientSettings = _settings;
            command.RequestHandler = _requestHandler;
            // Without an auth header provider, OAuth2 and UserId are left at whatever the command
            // was created with.
            if (_settings.AuthHeaderProvider != null)
            {
                command.OAuth2 = new OAuth2(_settings.AuthHeaderProvider);
                // The user id is fetched from the provider on every call, so each operation awaits
                // the provider before sending; if the provider throws, the operation fails before
                // any request is made.
                command.UserId = await _settings.AuthHeaderProvider.GetUserIdAsync().ConfigureAwait(false);
            }

            // Returns the same instance it was given, now prepared, so callers go straight to
            // InvokeAsync.
            return command;
        }

        #region Sign-in and account

        /// <summary>
        /// Sends the settings' ConsumerKey with the caller's parameters and scopes;
        /// allowPostMergeUsage stays null unless given.
        /// </summary>
        public async Task<Response<TokenResponse>> GetAnonAccountAsync(AnonUserRequestParameters parameters, Scope scopes, bool? allowPostMergeUsage = null)
        {
            // RefreshToken is read from parameters only when parameters is not null, so a null
            // parameters object gives a null refresh token instead of throwing.
            var command = await this.PrepareAsync(new GetAnonAccountCommand
            {
                ConsumerKey = _settings.ConsumerKey,
                Parameters = parameters,
                Scopes = scopes,
                AllowPostMergeUsage = allowPostMergeUsage,
                RefreshToken = parameters == null ? null : parameters.RefreshToken
            });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Sends the settings' ConsumerKey along with the requested scopes.
        /// </summary>
        public async Task<Response<TokenResponse>> GetClientTokenAsync(Scope scopes)
        {
            var command = await this.PrepareAsync(new GetClientTokenCommand { ConsumerKey = _settings.ConsumerKey, Scopes = scopes });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// isRedirected defaults to false, and token and code are optional and reach the command as
        /// null when omitted.
        /// </summary>
        public async Task<Response<CompleteAuthorisationResponse>> CompleteAuthorizationAsync(string provider, string state, string token = null, string code = null, bool isRedirected = false)
        {
            var command = await this.PrepareAsync(new CompleteAuthorizationCommand { Provider = provider, State = state, Token = token, Code = code, IsRedirected = isRedirected });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// All three identifiers pass through unchanged; the result is a plain Response with no
        /// typed payload.
        /// </summary>
        public async Task<Response> MergeAccountsAsync(string sourceUserId, string sourceAccountToken, string destinationAccountToken)
        {
            var command = await this.PrepareAsync(new MergeAccountsCommand { SourceUserId = sourceUserId, SourceAccountToken = sourceAccountToken, DestinationAccountToken = destinationAccountToken });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Takes no arguments, so beyond the command's own defaults the request carries only what
        /// PrepareAsync attaches.
        /// </summary>
        public async Task<Response<Profile>> GetMyProfileAsync()
        {
            var command = await this.PrepareAsync(new GetMyProfileCommand());
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        #endregion

        #region Catalogue and content

        /// <summary>
        /// view is optional; when omitted the command gets null.
        /// </summary>
        public async Task<ListResponse<MusicItem>> GetCatalogueItemsAsync(string[] entityIds, string view = null)
        {
            var command = await this.PrepareAsync(new GetCatalogueItemsCommand { EntityIds = entityIds, View = view });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// itemsPerPage defaults to 10 and is passed through unchecked.
        /// </summary>
        public async Task<ListResponse<Artist>> MusicArtistSuggestionsAsync(string searchTerm, int itemsPerPage = 10)
        {
            var command = await this.PrepareAsync(new MusicArtistSuggestionsCommand { SearchTerm = searchTerm, ItemsPerPage = itemsPerPage });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// isSignedIn comes from the caller and is not derived from whether an auth header provider
        /// is configured; duration and entityId are optional.
        /// </summary>
        public async Task<Response<LyricsResponse>> GetLyricsAsync(string artist, string title, int? duration = null, string entityId = null, bool isSignedIn = false)
        {
            var command = await this.PrepareAsync(new GetLyricsCommand { Artist = artist, Title = title, Duration = duration, EntityId = entityId, IsSignedIn = isSignedIn });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// totalCount defaults to 0 and is passed unchanged.
        /// </summary>
        public async Task<ListResponse<Tweet>> GetTweetsForArtistAsync(string artistId, int totalCount = 0)
        {
            var command = await this.PrepareAsync(new GetTweetsForArtistCommand { ArtistId = artistId, TotalCount = totalCount });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Only location and totalCount are required; the filters default to null or false, and the
        /// dates are nullable, so omitted dates reach the command as null rather than a default
        /// DateTime.
        /// </summary>
        public async Task<ListResponse<Gig>> GetGigsAsync(Location location, int totalCount, string searchQuery = null, string artistName = null, string artistId = null, string venueId = null, bool filterByLocation = false, DateTime? startDate = null, DateTime? endDate = null)
        {
            var command = await this.PrepareAsync(new GetGigsCommand
            {
                Location = location,
                TotalCount = totalCount,
                SearchQuery = searchQuery,
                ArtistName = artistName,
                ArtistId = artistId,
                VenueId = venueId,
                FilterByLocation = filterByLocation,
                StartDate = startDate,
                EndDate = endDate
            });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// location is optional for a single gig and defaults to null.
        /// </summary>
        public async Task<Response<Gig>> GetSpecificGigAsync(string gigId, Location location = null)
        {
            var command = await this.PrepareAsync(new GetSpecificGigCommand { GigId = gigId, Location = location });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<TsAndCs>> GetTsAndCsAsync()
        {
            var command = await this.PrepareAsync(new GetTsAndCsCommand());
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// currentVersion is required and language optional.
        /// </summary>
        public async Task<ListResponse<ClientVersion>> GetClientVersionsAsync(string currentVersion, string language = null)
        {
            var command = await this.PrepareAsync(new GetClientVersionsCommand { CurrentVersion = currentVersion, Language = language });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// quality is required here and is a single value, unlike the nullable quality of the
        /// play-session calls.
        /// </summary>
        public async Task<Response<MediaLinksResponse>> GetMediaLinksAsync(string[] ids, SoundQuality quality)
        {
            var command = await this.PrepareAsync(new GetMediaLinksCommand { Ids = ids, Quality = quality });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// productId and the client dev key and value are optional and pass through as null when
        /// omitted.
        /// </summary>
        public async Task<Response<GetSharingLinkResponse>> GetSharingLinkAsync(SeedCollection seeds, string productId = null, string clientDevKey = null, string clientDevValue = null)
        {
            var command = await this.PrepareAsync(new GetSharingLinkCommand { Seeds = seeds, ProductId = productId, ClientDevKey = clientDevKey, ClientDevValue = clientDevValue });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Both the product id and the store-link platform are required.
        /// </summary>
        public async Task<ListResponse<ProductStoreLink>> GetProductStoreLinksAsync(string productId, ProductStoreLinkPlatform platform)
        {
            var command = await this.PrepareAsync(new GetProductStoreLinksCommand { ProductId = productId, Platform = platform });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        #endregion

        #region Usage data

        /// <summary>
        /// The events become the command's UserHistories as given; this method does not enumerate
        /// the sequence, so a lazy sequence is left for the command to evaluate.
        /// </summary>
        public async Task<Response> AddUserHistoryAsync(IEnumerable<UserEvent> userEvents)
        {
            var command = await this.PrepareAsync(new AddUserHistoryCommand { UserHistories = userEvents });
            // Returns a plain Response with no typed payload.
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        #endregion
    }
}
