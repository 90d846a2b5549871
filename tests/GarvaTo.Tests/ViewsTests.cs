/*
 * Requests each view type, the home views, the subscription offers and the home screen through
 * MusicClient. The expected ids, names and orders are tied to the catalogue and per-user state
 * that the in-process service holds. Each test signs in its own user. The first test also starts a
 * play session so that the user's mixes reflect it. The last test relies on touching one item to
 * change what a request with a timestamp returns. Missing platform, territory or user id is
 * expected to throw an exception rather than return an HTTP status.
 */
using System.Net;
using GarvaTo.Private.Types.Home;
using GarvaTo.Private.Types.Views;
using GarvaTo.Private.Views;
using GarvaTo.Types;
using Xunit;

namespace GarvaTo.Tests;

/// <summary>Views and the home screen through MusicClient against the stand-in service.</summary>
public class ViewsTests : IClassFixture<ServiceFixture>
{
    private readonly ServiceFixture _service;

    public ViewsTests(ServiceFixture service) => _service = service;

    /// <summary>
    /// Turns the items into an array of ids, so Assert.Equal compares them element by element and
    /// in order against the expected array.
    /// </summary>
    private static string[] Ids<T>(IEnumerable<T> items, Func<T, string> id) => items.Select(id).ToArray();

    [Fact]
    public async Task EachViewIsBuiltFromTheCatalogueAndTheUsersSessions()
    {
        var (client, auth) = await _service.SignedInAsync();

        // The artist is looked up by a lower-case name and resolves to a2.
        var artist = (await client.GetViewAsync(new ArtistsView { Name = "mira vale" })).Result;
        Assert.Equal("a2", artist.ArtistDetails.Id);
        Assert.Equal(new[] { "t3", "t4" }, Ids(artist.TopSongs, p => p.Id));
        Assert.Equal(new[] { "c2" }, Ids(artist.TopAlbums, p => p.Id));
        Assert.Equal(new[] { "a4", "a5" }, Ids(artist.SimilarArtists, a => a.Id));
        Assert.Equal(new[] { "m2" }, Ids(artist.Mixes, m => m.Id));
        Assert.Single(artist.Tweets);
        Assert.True(artist.IsCreateRadioEnabled);
        Assert.NotNull(artist.ServerUtcTime);

        var garvato = (await client.GetViewAsync(new GarvaToView())).Result;
        // The featured order m2, m1, m3 is the service's own ranking, not id order.
        Assert.Equal(new[] { "m2", "m1", "m3" }, Ids(garvato.FeaturedRadioStations, m => m.Id));
        Assert.Equal(("mg2", "mg1"), (garvato.GenreRadioGroups.Single().Id, garvato.CategoryRadioGroups.Single().Id));

        var genre = (await client.GetViewAsync(new GenreView { Genre = "Jazz" })).Result;
        Assert.Equal(new[] { "t5", "t6" }, Ids(genre.TopTracksForGenre, p => p.Id));
        Assert.Equal("c3", genre.TopCollectionsForGenre.Single().Id);

        var grouped = (await client.GetViewAsync(new GroupedMixesView { GroupType = GroupType.GeneralRadioStation })).Result;
        Assert.Equal("Moods", grouped.MixGroups.Single().Name);

        // The premium artist view takes a numeric Id, and 1 gives The Lanterns.
        var premium = (await client.GetViewAsync(new PremiumArtistView { Id = 1 })).Result;
        Assert.Equal(("The Lanterns", "c1"), (premium.ArtistDetails.Name, premium.RecentCollections.Single().Id));

        var store = (await client.GetViewAsync(new StoreView())).Result;
        // The store view lists its top track and collection first and carries four genres.
        Assert.Equal(("t3", "c2", 4), (store.TopTracks[0].Id, store.TopCollections[0].Id, store.Genres.Count));

        // Mixes featuring the artists of the user's sessions come first.
        await client.StartPlaySessionAsync(new SeedCollection(new Seed { Type = SeedType.ArtistId, Id = "a3" }));
        var mine = (await client.GetSecureViewAsync(new UserMixesView())).Result;
        Assert.Equal(new[] { "m1", "m2", "m3" }, Ids(mine.RecommendedMixes, m => m.Id));
        Assert.Equal(new[] { "mg1", "mg2" }, mine.RecommendedMixGroupIds);

        var home = await client.GetHomeViewAsync(new HomeView());
        Assert.False(home.Result.StoreNotFound);
        // The home view uses the gb territory from TestSettings, with one exclusivity entry.
        Assert.Equal(("gb", "lanterns-live"), (home.Result.Configuration.Territory, home.Result.Configuration.Exclusivity.Single()));
        Assert.Equal((4, 3), (home.Result.NewReleases.Count, home.Result.RadioStations.Count));
        Assert.True(home.Result.DefaultFeatures.IsCreateRadioEnabled);

        var user = await client.GetUserHomeViewAsync(new UserHomeView());
        Assert.Equal(("gb", "lanterns-live", auth.UserId), (user.Result.Territory, user.Result.Exclusivity.Single(), user.Result.Profile.Id));
        // RawResponse keeps the response body, which contains a slots field.
        Assert.Contains("\"slots\"", user.RawResponse);
        Assert.Equal(new[] { "o-plus", "o-premium" }, Ids(user.Result.Subscriptions.Offerings, o => o.Id));

        // The territory is passed upper-case here, and the gb offerings still come back.
        var offers = (await client.GetSubscriptionViewAsync("GB", Platform.Ios)).Result;
        Assert.Equal(new[] { "o-plus", "o-premium" }, Ids(offers.Offerings, o => o.Id));
        // The package price arrives already formatted, with its length in days.
        Assert.Equal(("£3.99", 30), (offers.Offerings[0].Packages.Single().PriceFormattedValue, offers.Offerings[0].Packages[0].MembershipDays));
        Assert.Empty(offers.Offerings[1].Subscriptions);
        Assert.Equal(new[] { "o-premium" }, offers.Upsells.Advertising.OfferingIds);
    }

    [Fact]
    public async Task AnIdentifiedTerritoryWithoutAStoreGivesStoreNotFound()
    {
        var (client, _) = await _service.SignedInAsync();

        // With IdentifyTerritory and this Mcc, the call answers NotFound with StoreNotFound set
        // instead of throwing.
        var home = await client.GetHomeViewAsync(new HomeView { IdentifyTerritory = true, Mcc = "505" });
        Assert.Equal((HttpStatusCode.NotFound, true), (home.StatusCode, home.Result.StoreNotFound));
        var user = await client.GetUserHomeViewAsync(new UserHomeView { IdentifyTerritory = true, Mcc = "505" });
        // The user home view reports StoreNotFound too, and its RawResponse is null.
        Assert.Equal((true, null), (user.Result.StoreNotFound, user.RawResponse));

        var german = await client.GetUserHomeViewAsync(new UserHomeView { IdentifyTerritory = true, Mcc = "262" });
        // This Mcc gives territory de, which has no exclusivity entries and only the premium
        // offering.
        Assert.Equal("de", german.Result.Territory);
        Assert.Empty(german.Result.Exclusivity);
        Assert.Equal(new[] { "o-premium" }, Ids((await client.GetSubscriptionViewAsync("de", Platform.Windows)).Result.Offerings, o => o.Id));

        Assert.Equal(HttpStatusCode.NotFound, (await client.GetViewAsync(new ArtistsView { Name = "Nobody" })).StatusCode);
        // A territory without offerings gives NotFound.
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetSubscriptionViewAsync("au", Platform.Ios)).StatusCode);
    }

    [Fact]
    public async Task MissingPlatformTerritoryOrUserThrowBeforeAnyRequest()
    {
        var (client, auth) = await _service.SignedInAsync();
        // A platform of only whitespace counts as missing.
        var noPlatform = new MusicClient(new TestSettings(_service.Url, auth) { ViewsPlatform = " " });
        await Assert.ThrowsAsync<ArgumentException>(() => noPlatform.GetViewAsync(new StoreView()));
        await Assert.ThrowsAsync<ArgumentException>(() => noPlatform.GetUserHomeViewAsync(new UserHomeView()));

        // An empty territory is refused with ArgumentException.
        await Assert.ThrowsAsync<ArgumentException>(() => client.GetSubscriptionViewAsync("", Platform.Ios));
        // The anonymous client's UserId is empty, so the subscription view refuses with a message
        // that names UserId.
        var noUser = await Assert.ThrowsAsync<InvalidOperationException>(() => _service.Anonymous().GetSubscriptionViewAsync("gb", Platform.Ios));
        Assert.Contains("UserId", noUser.Message);
    }

    [Fact]
    public async Task HomeScreenTouchesComeFirstAndATimestampGivesOnlyWhatChanged()
    {
        var (client, _) = await _service.SignedInAsync();

        var first = await client.GetHomescreenAsync(new HomeRequest());
        Assert.Equal(new[] { "m2", "m1", "m3", "m4" }, Ids(first.Result.Items, i => i.Id));
        Assert.Equal((HomeItemType.CuratedMix, HomeItemTagType.Popular, "a2"), (first.Result.Items[0].ItemType, first.Result.Items[0].Tag.Type, first.Result.Items[0].Mix.Seeds[0].Id));
        Assert.Equal(HomeItemTagType.Fresh, first.Result.Items[3].Tag.Type);
        Assert.Contains("\"items\"", first.RawResponse);

        var touched = await client.TouchHomescreenItemAsync("m3");
        var item = touched.Result.Items[0];
        // Touching m3 moves it to the front, tagged RecentlyPlayed.
        Assert.Equal(("m3", HomeItemTagType.RecentlyPlayed), (item.Id, item.Tag.Type));
        Assert.True(item.Timestamp > first.Result.Timestamp);
        // The touched item's timestamp becomes the timestamp of the whole response and is later
        // than the first one.
        Assert.Equal(item.Timestamp, touched.Result.Timestamp);

        var changed = await client.GetHomescreenAsync(new HomeRequest { Timestamp = first.Result.Timestamp });
        // Given the first timestamp, only the item changed since then comes back.
        Assert.Equal("m3", changed.Result.Items.Single().Id);
        var unchanged = await client.GetHomescreenAsync(new HomeRequest { Timestamp = changed.Result.Timestamp });
        Assert.False(unchanged.Succeeded);
        // Given the latest timestamp, nothing has changed, and the call answers NotModified with
        // Succeeded false.
        Assert.Equal(HttpStatusCode.NotModified, unchanged.StatusCode);

        Assert.Equal(HttpStatusCode.NotFound, (await client.TouchHomescreenItemAsync("nope")).StatusCode);
        // An unknown item gives NotFound, and a client with no user gives Unauthorized.
        Assert.Equal(HttpStatusCode.Unauthorized, (await _service.Anonymous().GetHomescreenAsync(new HomeRequest())).StatusCode);
    }
}
