/*
 * Declares the mix and radio play-session operations of IMusicClient and implements each one in
 * MusicClient the same way. The arguments are copied into a new command object. PrepareAsync then
 * attaches the client settings and the request handler, and also the OAuth2 headers and user id
 * when an auth header provider is set. Finally the result of the command's InvokeAsync is returned
 * unchanged. Play sessions come in a plain and an ad-supported form, each with a start-from-seeds,
 * start-from-share-id, get-step and update-options call. Only the four ad-supported calls also
 * pass the client's IsPreview setting to their commands.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GarvaTo.Private.Commands;
using GarvaTo.Private.Commands.Radio;
using GarvaTo.Private.Types.Advertising;
using GarvaTo.Private.Types.Radio;
using GarvaTo.Types;

namespace GarvaTo
{
    public partial interface IMusicClient
    {
        /// <summary>
        /// Gets the mixes of a mix group, a page at a time.
        /// </summary>
        Task<ListResponse<Mix>> PrivateMixesAsync(string mixGroupId, int startIndex = 0, int itemsPerPage = 10);

        /// <summary>
        /// Gets a radio station (mix) by its id.
        /// </summary>
        Task<Response<Mix>> GetRadioStationAsync(string mixId, IEnumerable<SoundQuality> soundQuality = null);

        /// <summary>
        /// Creates a radio station from the artists named.
        /// </summary>
        Task<Response<Mix>> CreateArtistRadioStationAsync(List<string> artistNames, List<SoundQuality> soundQuality = null);

        /// <summary>
        /// Starts a plain play session from a seed collection; the nullable quality, offline flag
        /// and provider stay null when omitted, so the command receives null rather than a default
        /// value.
        /// </summary>
        Task<Response<PlaySessionResponse>> StartPlaySessionAsync(SeedCollection seeds, PlaySessionOptions options = null, SoundQuality? quality = null, bool? isOffline = null, string provider = null);

        /// <summary>
        /// Starts a play session from a sharing link id.
        /// </summary>
        Task<Response<PlaySessionResponse>> StartSharedSessionAsync(string shareId, SoundQuality? quality = null, bool? isOffline = null, string provider = null);

        /// <summary>
        /// Gets the tracks of a step of a play session.
        /// </summary>
        Task<Response<PlaySessionResponse>> GetPlaySessionStateAsync(string sessionId, int step, SoundQuality? quality = null);

        /// <summary>
        /// Changes the options of a play session and gets the tracks of a step with them.
        /// </summary>
        Task<Response<PlaySessionResponse>> UpdatePlaySessionOptionsAsync(string sessionId, int step, PlaySessionOptions options, SoundQuality? quality = null);

        /// <summary>
        /// Starts an ad-supported play session from seeds, with the ad parameters of the device.
        /// </summary>
        Task<Response<AdsPlaySessionResponse>> StartAdsPlaySessionAsync(SeedCollection seeds, AdParams adParams, PlaySessionOptions options = null, SoundQuality? quality = null, bool? isOffline = null, string provider = null);

        /// <summary>
        /// Starts an ad-supported play session from a sharing link id.
        /// </summary>
        Task<Response<AdsPlaySessionResponse>> StartAdsSharedSessionAsync(string shareId, SoundQuality? quality = null, bool? isOffline = null, string provider = null);

        /// <summary>
        /// Gets the items (ads and tracks) of a step of an ad-supported play session.
        /// </summary>
        Task<Response<AdsPlaySessionResponse>> GetAdsPlaySessionStateAsync(string sessionId, int step, SoundQuality? quality = null);

        /// <summary>
        /// Changes the options of an ad-supported play session and gets the items of a step with them.
        /// </summary>
        Task<Response<AdsPlaySessionResponse>> UpdateAdsPlaySessionOptionsAsync(string sessionId, int step, PlaySessionOptions options, SoundQuality? quality = null);
    }

    public sealed partial class MusicClient
    {
        #region Mixes and radio

        /// <summary>
        /// Paging is by start index and page size; the defaults fetch the first 10 items, and the
        /// second page of 10 would be startIndex 10.
        /// </summary>
        public async Task<ListResponse<Mix>> PrivateMixesAsync(string mixGroupId, int startIndex = 0, int itemsPerPage = 10)
        {
            // The await on PrepareAsync has no ConfigureAwait(false), so the rest of the method
            // resumes on the caller's context if it has one; every method shown here is built the
            // same way.
            var command = await this.PrepareAsync(new PrivateMixesCommand { MixGroupId = mixGroupId, StartIndex = startIndex, ItemsPerPage = itemsPerPage });
            // InvokeAsync sends the prepared command, and its ListResponse is returned as is, with
            // no wrapping or retry at this level.
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// soundQuality is an optional sequence of qualities; when omitted the command gets null.
        /// </summary>
        public async Task<Response<Mix>> GetRadioStationAsync(string mixId, IEnumerable<SoundQuality> soundQuality = null)
        {
            var command = await this.PrepareAsync(new GetRadioStationCommand { MixId = mixId, SoundQuality = soundQuality });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Takes the qualities as a List, whereas GetRadioStationAsync takes an IEnumerable; both
        /// default to null.
        /// </summary>
        public async Task<Response<Mix>> CreateArtistRadioStationAsync(List<string> artistNames, List<SoundQuality> soundQuality = null)
        {
            var command = await this.PrepareAsync(new CreateArtistRadioStationCommand { ArtistNames = artistNames, SoundQuality = soundQuality });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Options, quality, offline flag and provider all default to null and reach the command as
        /// null when omitted; only the seeds are required.
        /// </summary>
        public async Task<Response<PlaySessionResponse>> StartPlaySessionAsync(SeedCollection seeds, PlaySessionOptions options = null, SoundQuality? quality = null, bool? isOffline = null, string provider = null)
        {
            var command = await this.PrepareAsync(new StartPlaySessionCommand { Seeds = seeds, Options = options, Quality = quality, IsOffline = isOffline, Provider = provider });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Starts from a share id instead of seeds, so unlike the seed-based start it takes no
        /// PlaySessionOptions.
        /// </summary>
        public async Task<Response<PlaySessionResponse>> StartSharedSessionAsync(string shareId, SoundQuality? quality = null, bool? isOffline = null, string provider = null)
        {
            var command = await this.PrepareAsync(new StartSharedSessionCommand { ShareId = shareId, Quality = quality, IsOffline = isOffline, Provider = provider });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// The step number selects which step of the given session to fetch; quality is optional
        /// and passed through as null when omitted.
        /// </summary>
        public async Task<Response<PlaySessionResponse>> GetPlaySessionStateAsync(string sessionId, int step, SoundQuality? quality = null)
        {
            var command = await this.PrepareAsync(new GetPlaySessionStateCommand { SessionId = sessionId, Step = step, Quality = quality });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Options are required here, and the same call returns the step's tracks fetched with the
        /// changed options.
        /// </summary>
        public async Task<Response<PlaySessionResponse>> UpdatePlaySessionOptionsAsync(string sessionId, int step, PlaySessionOptions options, SoundQuality? quality = null)
        {
            var command = await this.PrepareAsync(new UpdatePlaySessionOptionsCommand { SessionId = sessionId, Step = step, Options = options, Quality = quality });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// The ad-supported start takes the seed-based start's arguments plus the device's
        /// AdParams, which has no default.
        /// </summary>
        public async Task<Response<AdsPlaySessionResponse>> StartAdsPlaySessionAsync(SeedCollection seeds, AdParams adParams, PlaySessionOptions options = null, SoundQuality? quality = null, bool? isOffline = null, string provider = null)
        {
            // Besides the caller's arguments the command gets IsPreview from the client settings,
            // so preview mode is fixed per client and cannot be chosen per call.
            var command = await this.PrepareAsync(new StartAdsPlaySessionCommand
            {
                Seeds = seeds,
                AdParams = adParams,
                Options = options,
                Quality = quality,
                IsOffline = isOffline,
                Provider = provider,
                IsPreview = _settings.IsPreview
            });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Share-id start of an ad-supported session; like the seed-based ad start it takes no
        /// options but sends the settings' IsPreview.
        /// </summary>
        public async Task<Response<AdsPlaySessionResponse>> StartAdsSharedSessionAsync(string shareId, SoundQuality? quality = null, bool? isOffline = null, string provider = null)
        {
            var command = await this.PrepareAsync(new StartAdsSharedSessionCommand { ShareId = shareId, Quality = quality, IsOffline = isOffline, Provider = provider, IsPreview = _settings.IsPreview });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Same inputs as GetPlaySessionStateAsync, but the command also carries IsPreview and the
        /// result is an AdsPlaySessionResponse.
        /// </summary>
        public async Task<Response<AdsPlaySessionResponse>> GetAdsPlaySessionStateAsync(string sessionId, int step, SoundQuality? quality = null)
        {
            var command = await this.PrepareAsync(new GetAdsPlaySessionStateCommand { SessionId = sessionId, Step = step, Quality = quality, IsPreview = _settings.IsPreview });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Ad-supported counterpart of UpdatePlaySessionOptionsAsync; options are required and
        /// IsPreview comes from the settings.
        /// </summary>
        public async Task<Response<AdsPlaySessionResponse>> UpdateAdsPlaySessionOptionsAsync(string sessionId, int step, PlaySessionOptions options, SoundQuality? quality = null)
        {
            var command = await this.PrepareAsync(new UpdateAdsPlaySessionOptionsCommand { SessionId = sessionId, Step = step, Options = options, Quality = quality, IsPreview = _settings.IsPreview });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        #endregion
    }
}
