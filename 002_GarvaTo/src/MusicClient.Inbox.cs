/*
 * Inbox, device, preference, mid-tier playlist, ad and custom-request calls of the client. Each
 * MusicClient method builds one command from its arguments, awaits PrepareAsync on it, then awaits
 * InvokeAsync and returns that result. A few values come from the client's _settings rather than
 * the caller: the notification client type for push registration, and the preview flag for
 * playlist updates and ads. Everything else is copied without checks, so nulls and defaults reach
 * the command as given.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GarvaTo.Private.Commands;
using GarvaTo.Private.Commands.Advertising;
using GarvaTo.Private.Commands.Custom;
using GarvaTo.Private.Commands.Devices;
using GarvaTo.Private.Commands.Inbox;
using GarvaTo.Private.Commands.Playlists;
using GarvaTo.Private.Commands.Preferences;
using GarvaTo.Private.Types.Advertising;
using GarvaTo.Private.Types.Devices;
using GarvaTo.Private.Types.FTU;
using GarvaTo.Private.Types.Inbox;
using GarvaTo.Private.Types.Playlists;
using GarvaTo.Private.Types.Preferences;
using GarvaTo.Types;

namespace GarvaTo
{
    public partial interface IMusicClient
    {
        /// <summary>
        /// Gets the user's inbox messages, all or only read or unread ones, between dates.
        /// </summary>
        Task<ListResponse<InboxMessage>> GetInboxMessagesAsync(bool? read = null, DateTime? startDate = null, DateTime? endDate = null, int startIndex = 0, int itemsPerPage = 10);

        /// <summary>
        /// Marks the user's inbox messages as seen.
        /// </summary>
        Task<Response> MarkInboxSeenAsync();

        /// <summary>
        /// Registers a device of the user for push notifications at the platform's notification endpoint.
        /// </summary>
        Task<Response> RegisterForPushNotificationsAsync(string imei, string appId, Uri notificationToken, string clientVersion);

        /// <summary>
        /// Registers a device for the user.
        /// </summary>
        Task<Response> RegisterDeviceAsync(string deviceId, Platform platform, string timeZoneId = null, string deviceLanguage = null, string app = null, string token = null);

        /// <summary>
        /// Gets whether a device is entitled (registered) or not.
        /// </summary>
        Task<Response<DeviceStatus>> GetDeviceStatusAsync(string deviceId);

        /// <summary>
        /// Gets a device's first-use data: sign-in experience, variants and territory.
        /// </summary>
        Task<Response<Ftu>> GetDeviceFTUDataAsync(string deviceId, Platform platform = Platform.NotSet, string mcc = null, string mnc = null, bool useCallerIp = false);

        /// <summary>
        /// Gets the user's variants, or those of one of the user's devices.
        /// </summary>
        Task<Response<List<KeyValuePair<string, string>>>> GetUserVariantsAsync(string deviceId = null);

        /// <summary>
        /// Gets all the user's preferences.
        /// </summary>
        Task<Response<AllPreferences>> GetPreferencesAsync();

        /// <summary>
        /// Sets a named preference of a group, or every preference of the group when no name is given.
        /// </summary>
        Task<Response> UpdatePreferencesAsync<TValue>(string group, TValue value, string name = null);

        /// <summary>
        /// Gets the user's mid-tier playlist; with the ETag of the last read, only when it has changed.
        /// </summary>
        Task<ListResponse<PlaylistItem>> GetMidTierPlaylistAsync(string etag = null);

        /// <summary>
        /// Replaces the tracks of the user's mid-tier playlist; the response carries the new ETag.
        /// </summary>
        Task<Response> UpdateMidTierPlaylistAsync(IList<string> items, Platform platform = Platform.NotSet, string territory = null, string mcc = null, string mnc = null, string manufacturer = null, string model = null);

        /// <summary>
        /// Gets ads for the user.
        /// </summary>
        Task<ListResponse<Ad>> GetAdsAsync(AdRequestParameters parameters);

        /// <summary>
        /// Sends a caller's request and hands it the raw reply; returns the same request.
        /// </summary>
        Task<TRequest> CustomAsync<TRequest>(TRequest request) where TRequest : ExternalRequestBase;
    }

    public sealed partial class MusicClient
    {
        #region Inbox and devices

        public async Task<ListResponse<InboxMessage>> GetInboxMessagesAsync(bool? read = null, DateTime? startDate = null, DateTime? endDate = null, int startIndex = 0, int itemsPerPage = 10)
        {
            // read, both dates and the paging values are copied unchanged, with null kept as null.
            // The defaults ask for ten messages starting at index 0.
            var command = await this.PrepareAsync(new GetInboxMessagesCommand { Read = read, StartDate = startDate, EndDate = endDate, StartIndex = startIndex, ItemsPerPage = itemsPerPage });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response> MarkInboxSeenAsync()
        {
            // The command carries no data from the caller.
            var command = await this.PrepareAsync(new MarkInboxSeenCommand());
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response> RegisterForPushNotificationsAsync(string imei, string appId, Uri notificationToken, string clientVersion)
        {
            // ClientType is taken from _settings.NotificationClientType, so a caller cannot choose
            // it per call. The token travels as a Uri object, not a string.
            var command = await this.PrepareAsync(new RegisterForPushNotificationsCommand
            {
                Imei = imei,
                ClientType = _settings.NotificationClientType,
                AppId = appId,
                NotificationToken = notificationToken,
                ClientVersion = clientVersion
            });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response> RegisterDeviceAsync(string deviceId, Platform platform, string timeZoneId = null, string deviceLanguage = null, string app = null, string token = null)
        {
            // platform has no default here, unlike most calls; the four optional strings stay null
            // when omitted.
            var command = await this.PrepareAsync(new RegisterDeviceCommand { DeviceId = deviceId, Platform = platform, TimeZoneId = timeZoneId, DeviceLanguage = deviceLanguage, App = app, Token = token });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<DeviceStatus>> GetDeviceStatusAsync(string deviceId)
        {
            // The device id is copied unchecked; a null id reaches the command as null.
            var command = await this.PrepareAsync(new GetDeviceStatusCommand { DeviceId = deviceId });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<Ftu>> GetDeviceFTUDataAsync(string deviceId, Platform platform = Platform.NotSet, string mcc = null, string mnc = null, bool useCallerIp = false)
        {
            // useCallerIp false is still set explicitly on the command, along with null mcc and
            // mnc and Platform.NotSet.
            var command = await this.PrepareAsync(new GetDeviceFTUDataCommand { DeviceId = deviceId, Platform = platform, Mcc = mcc, Mnc = mnc, UseCallerIp = useCallerIp });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<List<KeyValuePair<string, string>>>> GetUserVariantsAsync(string deviceId = null)
        {
            // The result is a list of string pairs, so unlike a dictionary it can hold the same
            // key more than once.
            var command = await this.PrepareAsync(new GetUserVariantsCommand { DeviceId = deviceId });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        #endregion

        #region Preferences

        public async Task<Response<AllPreferences>> GetPreferencesAsync()
        {
            // Takes no filter: the command is built empty.
            var command = await this.PrepareAsync(new GetPreferencesCommand());
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response> UpdatePreferencesAsync<TValue>(string group, TValue value, string name = null)
        {
            // TValue fixes the command's generic type, so the value keeps its own type and is not
            // converted here; a null name is copied as null.
            var command = await this.PrepareAsync(new UpdatePreferencesCommand<TValue> { Group = group, Name = name, Value = value });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        #endregion

        #region Mid-tier playlist

        public async Task<ListResponse<PlaylistItem>> GetMidTierPlaylistAsync(string etag = null)
        {
            // The etag is copied unchanged, null included.
            var command = await this.PrepareAsync(new GetMidTierPlaylistCommand { Etag = etag });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response> UpdateMidTierPlaylistAsync(IList<string> items, Platform platform = Platform.NotSet, string territory = null, string mcc = null, string mnc = null, string manufacturer = null, string model = null)
        {
            // The caller's arguments are wrapped in a PlaylistUpdateRequest, and IsPreview is
            // taken from _settings. The same items list object is stored, not a copy of it.
            var command = await this.PrepareAsync(new UpdateMidTierPlaylistCommand
            {
                Request = new PlaylistUpdateRequest
                {
                    Items = items,
                    Platform = platform,
                    Territory = territory,
                    IsPreview = _settings.IsPreview,
                    Mcc = mcc,
                    Mnc = mnc,
                    Manufacturer = manufacturer,
                    Model = model
                }
            });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        #endregion

        #region Ads

        public async Task<ListResponse<Ad>> GetAdsAsync(AdRequestParameters parameters)
        {
            // Every field is read from parameters, so a null parameters throws
            // NullReferenceException before PrepareAsync runs. IsPreview is the one value taken
            // from _settings instead.
            var command = await this.PrepareAsync(new GetAdsCommand
            {
                Id = parameters.Id,
                AdType = parameters.AdType,
                Trigger = parameters.Trigger,
                Count = parameters.Count,
                Latitude = parameters.Latitude,
                Longitude = parameters.Longitude,
                Width = parameters.Width,
                Height = parameters.Height,
                MixId = parameters.MixId,
                Mcc = parameters.Mcc,
                Mnc = parameters.Mnc,
                AndroidAId = parameters.AndroidAId,
                AndroidId = parameters.AndroidId,
                Idfa = parameters.Idfa,
                Waid = parameters.Waid,
                Wuid = parameters.Wuid,
                PlayMode = parameters.PlayMode,
                Manufacturer = parameters.Manufacturer,
                Model = parameters.Model,
                Platform = parameters.Platform,
                IsPreview = _settings.IsPreview
            });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        #endregion

        #region Custom request

        public async Task<TRequest> CustomAsync<TRequest>(TRequest request) where TRequest : ExternalRequestBase
        {
            // The request is wrapped in a CustomCommand<TRequest>; the value returned is whatever
            // InvokeAsync gives for that command.
            var command = await this.PrepareAsync(new CustomCommand<TRequest> { ExternalRequest = request });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        #endregion
    }
}
