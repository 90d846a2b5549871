/*
 * Checks sign-in, accounts and catalogue content through MusicClient against the shared in-process
 * service. The first test gets anonymous and client tokens, completes a provider authorization and
 * merges two signed-in accounts. The second reads catalogue items, suggestions, lyrics, tweets and
 * gigs. The third reads terms, client versions, media links, sharing links and store links.
 */
using System.Net;
using GarvaTo.Private.Commands;
using GarvaTo.Private.Types.Acquire;
using GarvaTo.Private.Types.AnonAccount;
using GarvaTo.Types;
using Xunit;

namespace GarvaTo.Tests;

/// <summary>Jobs 1 and 2: sign-in and account, catalogue and content, through MusicClient against the stand-in service.</summary>
public class CatalogueTests : IClassFixture<ServiceFixture>
{
    readonly ServiceFixture _service;

    public CatalogueTests(ServiceFixture service) => _service = service;

    [Fact]
    public async Task SignInRefreshMergeAndProfile()
    {
        var (client, auth) = await _service.SignedInAsync();
        var anon = _service.Anonymous();
        // The refresh token comes from a first anonymous sign-in with a device id, and is then
        // traded for a new token with Scope.None.
        var refreshed = await anon.GetAnonAccountAsync(new AnonUserRequestParameters { RefreshToken = (await FirstRefreshTokenAsync(anon)) }, Scope.None);
        Assert.True(refreshed.Succeeded);

        var clientToken = await anon.GetClientTokenAsync(Scope.PlayMix | Scope.ReadUserPlayHistory);
        Assert.False(string.IsNullOrEmpty(clientToken.Result.AccessToken));
        // A client token carries no user id. ReadUserPlayHistory alone throws
        // NotSupportedException, while the same scope combined with PlayMix is accepted.
        Assert.Null(clientToken.Result.UserId);
        await Assert.ThrowsAsync<NotSupportedException>(() => anon.GetClientTokenAsync(Scope.ReadUserPlayHistory));

        var completed = await anon.CompleteAuthorizationAsync("garvato", "state-1", code: "provider-code");
        Assert.False(string.IsNullOrEmpty(completed.Result.Code));
        // An unknown provider does not throw; the reply carries the error code
        // "unsupported_provider".
        var unknown = await anon.CompleteAuthorizationAsync("nowhere", "state-1", token: "t");
        Assert.Equal("unsupported_provider", unknown.Result.Error);

        var profile = await client.GetMyProfileAsync();
        Assert.Equal(auth.UserId, profile.Result.Id);

        var (other, otherAuth) = await _service.SignedInAsync();
        // Merging sends the signed-in user's id and token plus the other account's token, and the
        // service answers 202. A token it never issued gives a failed response, while a null token
        // throws ArgumentException.
        var merged = await client.MergeAccountsAsync(auth.UserId, auth.Token, otherAuth.Token);
        Assert.Equal(HttpStatusCode.Accepted, merged.StatusCode);
        var refused = await other.MergeAccountsAsync(otherAuth.UserId, otherAuth.Token, "not-a-token");
        Assert.False(refused.Succeeded);
        await Assert.ThrowsAsync<ArgumentException>(() => other.MergeAccountsAsync(otherAuth.UserId, otherAuth.Token, null));
    }

    async Task<string> FirstRefreshTokenAsync(MusicClient client) =>
        (await client.GetAnonAccountAsync(new AnonUserRequestParameters { DeviceId = "device-2" }, Scope.AnonAll)).Result.RefreshToken;

    [Fact]
    public async Task CatalogueLyricsTweetsAndGigs()
    {
        var (client, _) = await _service.SignedInAsync();

        // Of the four ids, the unknown "missing" is left out and the three found come back in
        // request order, so index 2 is the track t3.
        var items = await client.GetCatalogueItemsAsync(new[] { "a1", "c1", "t3", "missing" });
        Assert.Equal(new[] { "The Lanterns", "Night Lights", "Paper Planes" }, items.Result.Select(x => x.Name));
        var track = Assert.IsType<Product>(items.Result[2]);
        Assert.Equal("Mira Vale", track.Performers.Single().Name);

        var artists = await client.MusicArtistSuggestionsAsync("lant");
        // The reply lists a5 before a1, so the order of the suggestions is checked, not just which
        // ones come back.
        Assert.Equal(new[] { "a5", "a1" }, artists.Result.Select(a => a.Id));

        var lyrics = await client.GetLyricsAsync("The Lanterns", "Lighthouse");
        Assert.False(lyrics.Result.IsEmpty());
        Assert.NotEmpty(lyrics.Result.SyncedLyrics);
        // A title with no lyrics succeeds with an empty result, while an empty title throws
        // ArgumentNullException.
        Assert.True((await client.GetLyricsAsync("The Lanterns", "Nothing Here")).Result.IsEmpty());
        await Assert.ThrowsAsync<ArgumentNullException>(() => client.GetLyricsAsync("The Lanterns", ""));

        var tweets = await client.GetTweetsForArtistAsync("a1", 10);
        Assert.Equal(3, tweets.Result.Count);

        var london = new Location { Latitude = 51.5, Longitude = -0.12 };
        var gigs = await client.GetGigsAsync(london, 10);
        // Gigs near the given point start with e4 and never include venue v3. A specific gig loads
        // with or without a location, and the unknown id e9 is 404.
        Assert.Equal("e4", gigs.Result.First().Id);
        Assert.All(gigs.Result, g => Assert.NotEqual("v3", g.Venue.Id));
        var gig = await client.GetSpecificGigAsync("e1", london);
        Assert.Equal(new[] { "a1", "a5" }, gig.Result.Performers.Select(p => p.Id));
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetSpecificGigAsync("e9", london)).StatusCode);
        Assert.Equal("e1", (await client.GetSpecificGigAsync("e1")).Result.Id);
    }

    [Fact]
    public async Task TermsVersionsMediaSharingAndStoreLinks()
    {
        var (client, _) = await _service.SignedInAsync();

        Assert.Equal("3.1", (await client.GetTsAndCsAsync()).Result.Version);
        var versions = await client.GetClientVersionsAsync("1.0.0");
        // Version 1.0.0 is offered one mandatory update and 9.0.0 none.
        Assert.True(versions.Result.Single().Mandatory);
        Assert.Empty((await client.GetClientVersionsAsync("9.0.0")).Result);

        var media = await client.GetMediaLinksAsync(new[] { "t1", "t2" }, SoundQuality.High);
        Assert.Equal(new[] { "t1", "t2" }, media.Result.Links.Select(l => l.Id));
        var uri = media.Result.Links[0].LinkUris[SoundQuality.High];
        // The High link is fetched with a plain HttpClient and must be exactly 262144 bytes, which
        // is 256 × 1024.
        Assert.Equal(262144, (await new HttpClient().GetByteArrayAsync(uri)).Length);
        var lowAndClip = await client.GetMediaLinksAsync(new[] { "t1" }, SoundQuality.Low | SoundQuality.Clip);
        // Low | Clip yields exactly those two qualities as LinkUris keys, in that order.
        Assert.Equal(new[] { SoundQuality.Low, SoundQuality.Clip }, lowAndClip.Result.Links[0].LinkUris.Keys);

        var link = await client.GetSharingLinkAsync(new SeedCollection(new Seed { Type = SeedType.ArtistId, Id = "a1" }));
        // The share URI is fetched, and its page must mention the seeded artist id a1.
        Assert.Contains("a1", await new HttpClient().GetStringAsync(link.Result.ShareUri));

        var store = await client.GetProductStoreLinksAsync("c1", ProductStoreLinkPlatform.Ios);
        Assert.All(store.Result, l => Assert.Contains("c1", l.Href));
        await Assert.ThrowsAsync<ArgumentNullException>(() => client.GetProductStoreLinksAsync(null, ProductStoreLinkPlatform.Ios));
    }
}
