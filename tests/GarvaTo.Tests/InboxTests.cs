/*
 * Exercises the user calls that sit beside the catalogue. These cover inbox listing with type
 * mapping, date and page filters and the seen marker; push and device registration, first-use data
 * and variants; device entitlement; preferences by group and name; the mid-tier playlist with its
 * ETag; ads; and caller-built requests through CustomAsync. Some tests read the service's own user
 * records through MusicServiceHost to see exactly what the client posted. Several calls treat a
 * 404 as a successful empty or default answer, so tests check Succeeded and StatusCode separately.
 */
using System.Net;
using GarvaTo.MusicService;
using GarvaTo.Private.Commands.Custom;
using GarvaTo.Private.Types.Advertising;
using GarvaTo.Private.Types.Devices;
using GarvaTo.Private.Types.FTU;
using GarvaTo.Private.Types.Inbox;
using GarvaTo.Types;
using Xunit;

namespace GarvaTo.Tests;

/// <summary>Inbox, devices, preferences, mid-tier playlist, ads and custom requests through MusicClient against the stand-in service.</summary>
public class InboxTests : IClassFixture<ServiceFixture>
{
    private readonly ServiceFixture _service;

    public InboxTests(ServiceFixture service) => _service = service;

    [Fact]
    public async Task InboxGivesEachMessageKindWithinDatesAndPages()
    {
        var (client, _) = await _service.SignedInAsync();

        // With no filters all four messages come back in service order. The kind the client does
        // not recognise maps to Unknown instead of failing the whole list.
        var all = await client.GetInboxMessagesAsync();
        Assert.True(all.Succeeded);
        Assert.Equal(new[] { InboxMessageType.Release, InboxMessageType.Gig, InboxMessageType.Gigs, InboxMessageType.Unknown }, all.Result.Select(m => m.Type));
        var release = Assert.IsType<ReleaseInboxMessage>(all.Result[0]);
        Assert.Equal(("c2", "Paper Skies", "Mira Vale"), (release.Release.Id, release.Release.Name, release.Source.Name));
        // The deep link is built from the release id of the message.
        Assert.Equal("garvato://musiccollection/c2", release.DeepLink.ToString());
        Assert.NotNull(release.WebLink);
        Assert.Equal(4, release.Thumbnails.Count);
        var gig = Assert.IsType<GigInboxMessage>(all.Result[1]);
        Assert.Equal(("The Lanterns live", true), (gig.EventName, gig.HasTickets));
        // The gig's start time lies in the future relative to today, not in the past.
        Assert.True(gig.StartTime > DateTime.Today);
        // A fresh user has read none of the messages.
        Assert.All(all.Result, m => Assert.False(m.Read));

        // Only the first two messages fall inside the window from five days ago to today.
        var recent = await client.GetInboxMessagesAsync(startDate: DateTime.Today.AddDays(-5), endDate: DateTime.Today);
        Assert.Equal(new[] { "New from Mira Vale", "The Lanterns are playing near you" }, recent.Result.Select(m => m.TitleText));

        // startIndex 2 with one item per page gives the third message. Count is 1, TotalCount
        // still counts all 4, and Offset echoes the 2 that was asked for.
        var page = await client.GetInboxMessagesAsync(startIndex: 2, itemsPerPage: 1);
        Assert.Equal(("Gigs this month", 1, 4, 2), (page.Result.Single().TitleText, page.Count, page.TotalCount, page.Offset));
    }

    [Fact]
    public async Task SeenInboxLeavesTheUnreadFilterEmpty()
    {
        var (client, _) = await _service.SignedInAsync();
        // Nothing is read yet, so the read filter starts empty.
        Assert.Empty((await client.GetInboxMessagesAsync(read: true)).Result);

        // Marking the inbox seen answers 204 with no body, and afterwards every message counts as
        // read.
        var seen = await client.MarkInboxSeenAsync();
        Assert.Equal(HttpStatusCode.NoContent, seen.StatusCode);

        Assert.Empty((await client.GetInboxMessagesAsync(read: false)).Result);
        var read = await client.GetInboxMessagesAsync(read: true);
        Assert.Equal(4, read.Result.Count);
        Assert.All(read.Result, m => Assert.True(m.Read));
    }

    [Fact]
    public async Task DeviceRegistrationsFirstUseDataAndVariants()
    {
        var (client, auth) = await _service.SignedInAsync();

        // The push registration is stored on the service under its device id, so the posted body
        // can be read back below.
        var push = await client.RegisterForPushNotificationsAsync("imei-1", "app-1", new Uri("https://push.example/channel/1"), "2.1");
        Assert.Equal(HttpStatusCode.NoContent, push.StatusCode);
        var posted = MusicServiceHost.Users(_service.Url).Find(auth.UserId).PushRegistrations["imei-1"];
        // clienttype is not among the arguments, yet the stored body carries it. The token and app
        // version are the values passed in.
        Assert.Equal(("WindowsPhone8", "https://push.example/channel/1", "2.1"), ((string)posted["clienttype"], (string)posted["notificationtoken"], (string)posted["appversion"]));

        // The mcc and mnc pair decides the answer here: anonymous sign-in in territory de, with
        // two named variants.
        var ftu = await client.GetDeviceFTUDataAsync("dev-1", Platform.Android, mcc: "262", mnc: "01");
        Assert.Equal((SigninExperienceEnum.Anonymous, "de"), (ftu.Result.SigninExperience, ftu.Result.Territory));
        Assert.Equal(new[] { "homescreen", "onboarding" }, ftu.Result.Variants.Keys);
        // With useCallerIp the caller's address decides instead, giving sign-in in territory gb.
        var byCaller = await client.GetDeviceFTUDataAsync("dev-1", Platform.Windows, useCallerIp: true);
        Assert.Equal((SigninExperienceEnum.Signin, "gb"), (byCaller.Result.SigninExperience, byCaller.Result.Territory));

        var registered = await client.RegisterDeviceAsync("dev-1", Platform.Android, "Europe/Berlin", "de", "music", "push-token");
        Assert.True(registered.Succeeded);
        var device = MusicServiceHost.Users(_service.Url).Find(auth.UserId).Devices["dev-1"];
        // Platform.Android is stored as lower-case "android", next to the timezone and language
        // passed in.
        Assert.Equal(("android", "Europe/Berlin", "de"), ((string)device["platform"], (string)device["timezone"], (string)device["language"]));

        var deviceVariants = await client.GetUserVariantsAsync("dev-1");
        // Once dev-1 is registered, its variants equal the ones the first-use call returned for
        // the same device.
        Assert.Equal(ftu.Result.Variants, deviceVariants.Result.ToDictionary(v => v.Key, v => v.Value));
        var userVariants = await client.GetUserVariantsAsync();
        Assert.Equal(HttpStatusCode.OK, userVariants.StatusCode);
        // Without a device id, variants are asked for the user and still come back OK with two
        // entries.
        Assert.Equal(2, userVariants.Result.Count);
    }

    [Fact]
    public async Task DeviceStatusIsEntitledOn204AndNotOn404()
    {
        var (client, _) = await _service.SignedInAsync();
        await client.RegisterDeviceAsync("dev-2", Platform.Ios);

        var entitled = await client.GetDeviceStatusAsync("dev-2");
        // A 204 from the status call means the device is entitled.
        Assert.Equal((HttpStatusCode.NoContent, DeviceStatus.DeviceEntitledToNmu), (entitled.StatusCode, entitled.Result));
        var other = await client.GetDeviceStatusAsync("dev-3");
        // A 404 for a device that was never registered is still a success, mapped to the
        // not-entitled status rather than an error.
        Assert.True(other.Succeeded);
        Assert.Equal((HttpStatusCode.NotFound, DeviceStatus.DeviceNotEntitledToNmu), (other.StatusCode, other.Result));
    }

    [Fact]
    public async Task NoStoreTerritoryAndUnregisteredDeviceVariantsAreEmptySuccesses()
    {
        var (client, _) = await _service.SignedInAsync();

        var noStore = await client.GetDeviceFTUDataAsync("dev-4", Platform.Android, mcc: "999");
        Assert.True(noStore.Succeeded);
        // An mcc with no store gives 404, but the call succeeds with NoStore, and the raw reply
        // text is kept on the response.
        Assert.Equal((HttpStatusCode.NotFound, SigninExperienceEnum.NoStore), (noStore.StatusCode, noStore.Result.SigninExperience));
        Assert.Contains("no store", noStore.RawResponse);

        // dev-4 was never registered, so its variants are a successful empty list carrying the 404
        // status.
        var variants = await client.GetUserVariantsAsync("dev-4");
        Assert.True(variants.Succeeded);
        Assert.Equal(HttpStatusCode.NotFound, variants.StatusCode);
        Assert.Empty(variants.Result);
    }

    [Fact]
    public async Task PreferencesUpdatedByGroupAndByNameReadBack()
    {
        var (client, _) = await _service.SignedInAsync();
        var before = (await client.GetPreferencesAsync()).Result;
        Assert.Equal((true, "standard"), (before.Notifications.All, before.Experience.PlayMe));

        // Without a name the value applies to the whole group; for notifications it sets All, as
        // read back below.
        Assert.Equal(HttpStatusCode.NoContent, (await client.UpdatePreferencesAsync("notifications", false)).StatusCode);
        // A third argument names one preference inside the group. Values can be booleans, strings
        // or string arrays.
        Assert.Equal(HttpStatusCode.NoContent, (await client.UpdatePreferencesAsync("tastefeature", true, "autofavourite")).StatusCode);
        Assert.True((await client.UpdatePreferencesAsync("experience", "radio", "playme")).Succeeded);
        Assert.True((await client.UpdatePreferencesAsync("languages", new[] { "en", "de" })).Succeeded);

        var after = await client.GetPreferencesAsync();
        Assert.Equal((false, true, "radio"), (after.Result.Notifications.All, after.Result.Taste.Autofavourite, after.Result.Experience.PlayMe));
        Assert.Equal(new[] { "en", "de" }, after.Result.Languages);

        // A name the service does not know fails with 404 rather than being ignored.
        var unknown = await client.UpdatePreferencesAsync("experience", "x", "nosuchname");
        Assert.False(unknown.Succeeded);
        Assert.Equal(HttpStatusCode.NotFound, unknown.StatusCode);
    }

    [Fact]
    public async Task MidTierPlaylistUpdateIsReadBackWithItsETag()
    {
        var (client, _) = await _service.SignedInAsync();

        // The update answers 204 with the new ETag v1 in its headers.
        var updated = await client.UpdateMidTierPlaylistAsync(new[] { "t3", "t1", "t99" }, Platform.Android, "gb", "234", "10", "Maker", "Model");
        Assert.Equal(HttpStatusCode.NoContent, updated.StatusCode);
        Assert.Equal("v1", updated.ETag);

        var playlist = await client.GetMidTierPlaylistAsync();
        Assert.True(playlist.Succeeded);
        Assert.Equal(new[] { "t3", "t1", "t99" }, playlist.Result.Select(i => i.Item.Id));
        // The ids come back in the order sent. t99 is listed but not visible, while the two known
        // tracks are visible.
        Assert.Equal(new[] { true, true, false }, playlist.Result.Select(i => i.Visible));
        Assert.Equal(("Paper Planes", "v1"), (playlist.Result[0].Item.Name, playlist.ETag));
    }

    [Fact]
    public async Task MidTierPlaylistIsEmptyWhenMissingAndNotModifiedForItsETag()
    {
        var (client, _) = await _service.SignedInAsync();
        // Before any update the playlist is a successful empty list with status 404.
        var none = await client.GetMidTierPlaylistAsync();
        Assert.True(none.Succeeded);
        Assert.Equal(HttpStatusCode.NotFound, none.StatusCode);
        Assert.Empty(none.Result);

        var etag = (await client.UpdateMidTierPlaylistAsync(new[] { "t5" })).ETag;
        // Sending the current ETag gives 304 Not Modified, which does not count as success and
        // returns no new list, only the same ETag.
        var unchanged = await client.GetMidTierPlaylistAsync(etag);
        Assert.Equal((HttpStatusCode.NotModified, false, etag), (unchanged.StatusCode, unchanged.Succeeded, unchanged.ETag));
        await client.UpdateMidTierPlaylistAsync(new[] { "t5", "t6" });
        // A second update changes the ETag, so the old one now fetches the full two-track list.
        var changed = await client.GetMidTierPlaylistAsync(etag);
        Assert.Equal(2, changed.Result.Count);
    }

    [Fact]
    public async Task AdsAnswerTheTypeSizeCountAndIdsSent()
    {
        var (client, _) = await _service.SignedInAsync();

        // Five banners are asked for but one comes back. MixId, Id and Platform reappear in the
        // tracking URI as mixid, opaqueid and platform.
        var banners = await client.GetAdsAsync(new AdRequestParameters { AdType = AdType.Banner, Count = 5, Width = 400, Height = 100, MixId = "m1", Id = "op-1", Platform = Platform.Android });
        var banner = Assert.Single(banners.Result);
        Assert.Equal((AdType.Banner, "https://ads.example/banner/ad3.png"), (banner.Type, banner.ContentUri.ToString()));
        Assert.Equal("https://ads.example/track/ad3?platform=android&mixid=m1&opaqueid=op-1", banner.TrackingUri.ToString());

        var audio = await client.GetAdsAsync(new AdRequestParameters { AdType = AdType.Audio, Count = 2 });
        // Two audio ads come back, with two and one impression trackers in that order.
        Assert.Equal(new[] { 2, 1 }, audio.Result.Select(a => a.ImpressionTrackers.Count));
        // Default parameters still produce a single ad.
        Assert.Single((await client.GetAdsAsync(new AdRequestParameters())).Result);
    }

    [Fact]
    public async Task AdsWithoutAUserThrowBeforeAnyRequest()
    {
        await Assert.ThrowsAsync<InvalidOperationException>(() => _service.Anonymous().GetAdsAsync(new AdRequestParameters { AdType = AdType.Audio }));
    }

    [Fact]
    public async Task CustomRequestSendsItsMethodHeadersAndBodyAndGetsTheRawReply()
    {
        var (client, auth) = await _service.SignedInAsync();
        // The query token and the path are built by hand, so CustomAsync sends this exact URI.
        var preferences = new Uri(_service.Url + "1.x/users/" + auth.UserId + "/preferences/notifications/all?token=client-1");

        // The PUT goes out with its JSON body and the application/json type that TestRequest
        // reports whenever a body is set.
        var put = await client.CustomAsync(new TestRequest(preferences, "PUT", "{\"value\":false}", isOAuth2: true));
        Assert.Equal(HttpStatusCode.NoContent, put.StatusCode);

        var get = await client.CustomAsync(new TestRequest(new Uri(_service.Url + "1.x/users/" + auth.UserId + "/preferences?token=client-1"), "GET", null, isOAuth2: true));
        Assert.Equal(HttpStatusCode.OK, get.StatusCode);
        Assert.Contains("\"notifications\":{\"all\":false}", get.Text);
        // HandleResponse stored the very string the response holds, not a copy.
        Assert.Same(get.Text, get.Response.Result);
        // The typed preferences call sees the change made by the raw PUT.
        Assert.False((await client.GetPreferencesAsync()).Result.Notifications.All);
    }

    [Fact]
    public async Task CustomRequestCarriesTheUsersTokenOnlyWhenItIsOAuth2()
    {
        var (client, auth) = await _service.SignedInAsync();
        var uri = new Uri(_service.Url + "1.x/users/" + auth.UserId + "/preferences?token=client-1");

        var plain = await client.CustomAsync(new TestRequest(uri, "GET", null, isOAuth2: false));
        // Without OAuth2 no user token is added, so the service refuses with 401 and its reply
        // mentions the token.
        Assert.Equal(HttpStatusCode.Unauthorized, plain.StatusCode);
        Assert.Contains("token", plain.Text);

        // A caller-supplied Authorization header is enough on its own when IsOAuth2 is false.
        var ownHeader = await client.CustomAsync(new TestRequest(uri, "GET", null, isOAuth2: false, authorization: "Bearer " + auth.Token));
        Assert.Equal(HttpStatusCode.OK, ownHeader.StatusCode);
    }

    /// <summary>A caller's own request: method, body and headers as given; the raw reply kept as text.</summary>
    private sealed class TestRequest : ExternalRequestBase
    {
        private readonly Uri _uri;
        private readonly string _method;
        private readonly string _body;
        private readonly bool _isOAuth2;
        private readonly string _authorization;

        public TestRequest(Uri uri, string method, string body, bool isOAuth2, string authorization = null)
            => (_uri, _method, _body, _isOAuth2, _authorization) = (uri, method, body, isOAuth2, authorization);

        public string Text { get; private set; }

        public override Uri FullRequestUri => _uri;

        public override string HttpMethod => _method;

        /// <summary>
        /// A body-less request reports no content type.
        /// </summary>
        public override string ContentType => _body == null ? null : "application/json";

        public override bool IsOAuth2 => _isOAuth2;

        /// <summary>
        /// Accept is always sent, and Authorization only when one was given to the constructor.
        /// </summary>
        public override Dictionary<string, string> RequestHeaders
            => _authorization == null ? new Dictionary<string, string> { ["Accept"] = "application/json" } : new Dictionary<string, string> { ["Accept"] = "application/json", ["Authorization"] = _authorization };

        public override string BuildRequestBody() => _body;

        protected override void HandleResponse(Response<string> response) => Text = response.Result;
    }
}
