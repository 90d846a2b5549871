using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GarvaTo.Private.Commands;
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
    /// The music client: one method for each request to the service.
    /// </summary>
    public partial interface IMusicClient
    {
        /// <summary>
        /// Gets a token for a new anonymous user; with Scope.None, refreshes the token given in the parameters.
        /// </summary>
        Task<Response<TokenResponse>> GetAnonAccountAsync(AnonUserRequestParameters parameters, Scope scopes, bool? allowPostMergeUsage = null);

        /// <summary>
        /// Gets a client token for the scopes given.
        /// </summary>
        Task<Response<TokenResponse>> GetClientTokenAsync(Scope scopes);

        /// <summary>
        /// Completes a sign-in with a provider; the result is read from the redirect's location.
        /// </summary>
        Task<Response<CompleteAuthorisationResponse>> CompleteAuthorizationAsync(string provider, string state, string token = null, string code = null, bool isRedirected = false);

        /// <summary>
        /// Merges the source account into the destination account.
        /// </summary>
        Task<Response> MergeAccountsAsync(string sourceUserId, string sourceAccountToken, string destinationAccountToken);

        /// <summary>
        /// Gets the signed-in user's profile.
        /// </summary>
        Task<Response<Profile>> GetMyProfileAsync();

        /// <summary>
        /// Gets the catalogue items (artists, collections, tracks) of the ids given.
        /// </summary>
        Task<ListResponse<MusicItem>> GetCatalogueItemsAsync(string[] entityIds, string view = null);

        /// <summary>
        /// Gets the artists whose names match a search term.
        /// </summary>
        Task<ListResponse<Artist>> MusicArtistSuggestionsAsync(string searchTerm, int itemsPerPage = 10);

        /// <summary>
        /// Gets the lyrics of a track; a track without lyrics gives an empty result.
        /// </summary>
        Task<Response<LyricsResponse>> GetLyricsAsync(string artist, string title, int? duration = null, string entityId = null, bool isSignedIn = false);

        /// <summary>
        /// Gets an artist's tweets; a count of zero leaves the number to the service.
        /// </summary>
        Task<ListResponse<Tweet>> GetTweetsForArtistAsync(string artistId, int totalCount = 0);

        /// <summary>
        /// Gets gigs near a location, by search, artist or venue, between dates.
        /// </summary>
        Task<ListResponse<Gig>> GetGigsAsync(Location location, int totalCount, string searchQuery = null, string artistName = null, string artistId = null, string venueId = null, bool filterByLocation = false, DateTime? startDate = null, DateTime? endDate = null);

        /// <summary>
        /// Gets one gig.
        /// </summary>
        Task<Response<Gig>> GetSpecificGigAsync(string gigId, Location location = null);

        /// <summary>
        /// Gets the latest terms and conditions.
        /// </summary>
        Task<Response<TsAndCs>> GetTsAndCsAsync();

        /// <summary>
        /// Gets the client versions newer than the current one.
        /// </summary>
        Task<ListResponse<ClientVersion>> GetClientVersionsAsync(string currentVersion, string language = null);

        /// <summary>
        /// Gets the media links of tracks.
        /// </summary>
        Task<Response<MediaLinksResponse>> GetMediaLinksAsync(string[] ids, SoundQuality quality);

        /// <summary>
        /// Gets a sharing link for a mix's seeds, or a product.
        /// </summary>
        Task<Response<GetSharingLinkResponse>> GetSharingLinkAsync(SeedCollection seeds, string productId = null, string clientDevKey = null, string clientDevValue = null);

        /// <summary>
        /// Gets the store links of a product for a platform.
        /// </summary>
        Task<ListResponse<ProductStoreLink>> GetProductStoreLinksAsync(string productId, ProductStoreLinkPlatform platform);

        /// <summary>
        /// Sends a batch of user events to the user's history.
        /// </summary>
        Task<Response> AddUserHistoryAsync(IEnumerable<UserEvent> userEvents);
    }
}
