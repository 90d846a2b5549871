/*
 * Runs mixes, radio stations and play sessions through MusicClient. One test walks through mix
 * paging, station lookup, artist radio by name, a play session's steps and discovery options, and
 * a shared session. Another repeats the session flow in preview mode with ad parameters, where
 * each step starts with a VAST ad. The last two check argument errors raised before sending and
 * not-found, bad-request and unauthorized replies. Artist wraps one artist id as a seed
 * collection, and Ids reduces songs to their ids for order-sensitive comparisons.
 */
using System.Net;
using GarvaTo.Private.Commands;
using GarvaTo.Private.Types.Advertising;
using GarvaTo.Private.Types.Advertising.Vast;
using GarvaTo.Private.Types.Radio;
using GarvaTo.Types;
using Xunit;

namespace GarvaTo.Tests;

/// <summary>Mixes, radio stations and play sessions through MusicClient against the stand-in service.</summary>
public class RadioTests : IClassFixture<ServiceFixture>
{
    private readonly ServiceFixture _service;

    public RadioTests(ServiceFixture service) => _service = service;

    private static SeedCollection Artist(string id) => new(new Seed { Type = SeedType.ArtistId, Id = id });

    private static string[] Ids(IEnumerable<Product> songs) => songs.Select(s => s.Id).ToArray();

    [Fact]
    public async Task MixesStationsAndPlaySessionsFromSeedsLinksAndOptions()
    {
        var (client, _) = await _service.SignedInAsync();

        // Asking for one mix from index 1 of group mg1 gives its second mix, out of two in total.
        var page = await client.PrivateMixesAsync("mg1", 1, 1);
        Assert.Equal(("m2", "Sunny Pop", 2, 1), (page.Result.Single().Id, page.Result[0].Name, page.TotalCount, page.Offset));
        Assert.Equal(new[] { "a2", "a5" }, page.Result[0].FeaturedArtists.Select(a => a.Id));

        // The station is read with a sound-quality list and carries its single seed and a like
        // score of 8.
        var station = (await client.GetRadioStationAsync("m3", new[] { SoundQuality.High })).Result;
        Assert.Equal(("Rock Classics", "The Lanterns", 8), (station.Name, station.Seeds.Single().Name, station.LikeScore));

        // A lower-case name still matches and an unknown name is dropped. The station name joins
        // the matched artists with " & ", and seeds and featured artists keep their order.
        var artistRadio = (await client.CreateArtistRadioStationAsync(new List<string> { "mira vale", "Nobody", "Neon Fields" })).Result;
        Assert.Equal("Mira Vale & Neon Fields Radio", artistRadio.Name);
        Assert.Equal(new[] { "a2", "a4" }, artistRadio.Seeds.Select(s => s.Id));
        Assert.Equal(new[] { "a2", "a4" }, artistRadio.FeaturedArtists.Select(a => a.Id));

        // Seed a4's tracks first, then t3, which shares its genre Pop.
        var started = await client.StartPlaySessionAsync(Artist("a4"), quality: SoundQuality.High);
        var session = started.Result;
        Assert.Equal(("Neon Fields Radio", false), (session.Name, session.IsPreReleaseContent));
        Assert.Equal(new[] { "t4", "t7", "t8", "t3" }, Ids(session.Songs));
        // The quality asked for reappears as profile=high in each song's source URI.
        Assert.Contains("/media/t4.mp3?profile=high", session.Songs[0].StandardSource.ToString());
        Assert.NotNull(session.ParameterHash);

        // Step 1 goes on from track 10 of the looping playlist.
        Assert.Equal(new[] { "t8", "t3", "t4", "t7" }, Ids((await client.GetPlaySessionStateAsync(session.SessionId, 1)).Result.Songs));

        // SeedOnly drops t3, leaving only the seed artist's tracks.
        var seedOnly = await client.UpdatePlaySessionOptionsAsync(session.SessionId, 0, new PlaySessionOptions { Mode = PlaySessionDiscoveryMode.SeedOnly });
        Assert.Equal(new[] { "t4", "t7", "t8" }, Ids(seedOnly.Result.Songs));
        // Reading step 0 again gives the same three tracks, so the options stay on the session.
        Assert.Equal(new[] { "t4", "t7", "t8" }, Ids((await client.GetPlaySessionStateAsync(session.SessionId, 0)).Result.Songs));
        var adventurous = await client.UpdatePlaySessionOptionsAsync(session.SessionId, 0, new PlaySessionOptions { Mode = PlaySessionDiscoveryMode.Adventurous });
        // Adventurous puts the genre-shared track t3 first.
        Assert.Equal("t3", adventurous.Result.Songs[0].Id);

        // The last segment of the share URI is the link id that a shared session is started from.
        var link = (await client.GetSharingLinkAsync(Artist("a3"))).Result.ShareUri.Segments.Last();
        var shared = (await client.StartSharedSessionAsync(link)).Result;
        Assert.Equal(new[] { "t5", "t6" }, Ids(shared.Songs));
        // Starting from a link creates a new session rather than joining the existing one.
        Assert.NotEqual(session.SessionId, shared.SessionId);
    }

    [Fact]
    public async Task AdsSessionsPutAVastAdBeforeTheTracksOfEachStep()
    {
        var (signedIn, auth) = await _service.SignedInAsync();
        // A second client for the same signed-in user, with IsPreview set, is what marks content
        // as pre-release.
        var client = new MusicClient(new TestSettings(_service.Url, auth) { IsPreview = true });
        var adParams = new AdParams { AdvertisingId = "device ad 1", Platform = Platform.Android };

        var started = (await client.StartAdsPlaySessionAsync(Artist("a4"), adParams, quality: SoundQuality.Low)).Result;
        Assert.True(started.IsPreReleaseContent);
        // The call sets the Mode of the AdParams object passed in to "preview".
        Assert.Equal("preview", adParams.Mode);
        var ad = Assert.IsType<PlaySessionItem<VastAd>>(started.PlaySessionItems[0]);
        var vast = (VastAd)ad.Metadata;
        Assert.Equal(("ad1", "Stand-in Ads"), (vast.Id, vast.AdSystem.Value));
        Assert.Equal("https://ads.example/media/ad1.mp3", ad.Source.ToString());
        // The advertising id is URL-escaped in the impression URI, with spaces as %20, and the
        // platform is written in lower case.
        Assert.Contains("opaqueid=device%20ad%201&platform=android", vast.ImpressionUris.Single().OriginalString);
        Assert.Equal(new[] { "t4", "t7", "t8", "t3" }, started.PlaySessionItems.Skip(1).Select(i => ((Product)i.Metadata).Id));
        // The quality asked for reaches the tracks after the ad as profile=low.
        Assert.Contains("profile=low", started.PlaySessionItems[1].Source.ToString());

        var step1 = (await client.GetAdsPlaySessionStateAsync(started.SessionId, 1)).Result;
        var ad2 = (VastAd)step1.PlaySessionItems[0].Metadata;
        Assert.Equal("ad2", ad2.Id);
        Assert.NotEmpty(ad2.Creatives[1].CompanionAds);
        // The ad at step 1 has a second creative with companion ads and one non-linear ad lasting
        // at least 15 seconds.
        Assert.Equal(TimeSpan.FromSeconds(15), ad2.Creatives[1].NonLinearsAds.Ads.Single().MinSuggestedDuration);

        var electronic = (await client.UpdateAdsPlaySessionOptionsAsync(started.SessionId, 0, new PlaySessionOptions { Genres = new[] { "Electronic" } })).Result;
        // Restricting genres to Electronic removes t3, as SeedOnly does in the session without
        // ads.
        Assert.Equal(new[] { "t4", "t7", "t8" }, electronic.PlaySessionItems.Skip(1).Select(i => ((Product)i.Metadata).Id));

        // A shared session carries no ad parameters, so it has tracks only.
        var link = (await signedIn.GetSharingLinkAsync(Artist("a1"))).Result.ShareUri.Segments.Last();
        var shared = (await client.StartAdsSharedSessionAsync(link)).Result;
        Assert.Equal(new[] { "t1", "t2" }, shared.PlaySessionItems.Select(i => ((Product)i.Metadata).Id));
    }

    [Fact]
    public async Task MissingIdsOrArtistNamesThrowBeforeAnyRequest()
    {
        var (client, _) = await _service.SignedInAsync();
        // These checks fail before any request: no user id, an empty or null session id, an empty
        // artist list, an empty mix group id.
        var noUser = await Assert.ThrowsAsync<InvalidOperationException>(() => _service.Anonymous().GetPlaySessionStateAsync("s1", 0));
        Assert.Contains("UserId", noUser.Message);
        var noSession = await Assert.ThrowsAsync<InvalidOperationException>(() => client.GetAdsPlaySessionStateAsync("", 0));
        Assert.Contains("SessionId", noSession.Message);
        await Assert.ThrowsAsync<InvalidOperationException>(() => client.UpdatePlaySessionOptionsAsync(null, 0, null));
        await Assert.ThrowsAsync<ArgumentNullException>(() => client.CreateArtistRadioStationAsync(new List<string>()));
        await Assert.ThrowsAsync<ArgumentNullException>(() => client.PrivateMixesAsync(""));
    }

    [Fact]
    public async Task UnknownSessionsLinksArtistsAndOtherUsersSessionsAreFailures()
    {
        var (client, auth) = await _service.SignedInAsync();
        var (other, otherAuth) = await _service.SignedInAsync();
        var session = (await client.StartPlaySessionAsync(Artist("a1"))).Result.SessionId;

        // Unknown session, link, artist id, artist name and mix group all come back as 404
        // responses, not exceptions.
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetPlaySessionStateAsync("nope", 0)).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.StartSharedSessionAsync("nolink")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.StartPlaySessionAsync(Artist("a9"))).StatusCode);
        // A null seed collection is sent anyway and refused with 400.
        Assert.Equal(HttpStatusCode.BadRequest, (await client.StartPlaySessionAsync(null)).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.CreateArtistRadioStationAsync(new List<string> { "Nobody" })).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.PrivateMixesAsync("mg9")).StatusCode);

        // The second user's auth now names the first user's id while keeping its own token, and
        // reading the first user's session is refused with 401.
        otherAuth.UserId = auth.UserId;
        var refused = await other.GetPlaySessionStateAsync(session, 0);
        Assert.False(refused.Succeeded);
        Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
    }
}
