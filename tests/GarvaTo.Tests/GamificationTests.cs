/*
 * Drives MusicClient's game features end to end with real signed-in users. One test sets two
 * profiles, finds one by gamertag, favourites it, lets a collection change earn badges and points,
 * then reads both leaderboards and removes the favourite. The other checks which calls throw
 * before sending anything and which return a not-found response instead. Both tests get the single
 * ServiceFixture instance xUnit creates for the class.
 */
using System.Net;
using GarvaTo.Private.Types.Collection;
using GarvaTo.Private.Types.Gamification;
using Xunit;

namespace GarvaTo.Tests;

/// <summary>Game profiles, badges, leaderboards and favourite users through MusicClient against the stand-in service.</summary>
public class GamificationTests : IClassFixture<ServiceFixture>
{
    private readonly ServiceFixture _service;

    public GamificationTests(ServiceFixture service) => _service = service;

    [Fact]
    public async Task ProfilesAreSetFoundFavouritedAndRanked()
    {
        // Each SignedInAsync call gives a separate user. Bob's profile later comes back to ada
        // with IsMe false and no UserId.
        var (bob, _) = await _service.SignedInAsync();
        Assert.True((await bob.SetProfileAsync(new GamificationProfile { Username = "bob", Gamertag = "B0b" })).Result.IsMe);
        var (ada, auth) = await _service.SignedInAsync();
        // Points = 999 is sent, but the echoed profile has 0 points and level 1, so the service
        // does not take points from the caller.
        var set = await ada.SetProfileAsync(new GamificationProfile { Username = "ada", Participating = true, Gender = UserGender.Female, DateOfBirth = new DateTime(2000, 1, 2), Points = 999 });
        Assert.Equal(("ada", UserGender.Female, new DateTime(2000, 1, 2), 0, 1), (set.Result.Username, set.Result.Gender, set.Result.DateOfBirth.Value, set.Result.Points.Value, set.Result.Level.Value));
        Assert.Equal(auth.UserId, set.Result.UserId);

        // The lookup key is the gamertag set above in a different case (B0b set, b0b asked), and
        // it still finds bob.
        var found = await ada.FindProfileAsync("b0b");
        Assert.Equal(("bob", false, null), (found.Result.Username, found.Result.IsMe, found.Result.UserId));
        // Bob's UserId comes back null to ada, so the favourite is added by his UserIdHash.
        var favourites = await ada.AddFavouriteUserAsync(found.Result.UserIdHash);
        Assert.Equal("bob", favourites.Result.Single().Username);
        Assert.Equal("bob", (await ada.GetFavouriteUsersAsync()).Result.Single().Username);
        // This collection change is what moves ada's badges and points before they are read below.
        await ada.UpdateUserCollectionAsync(new[] { new CollectionChangeItem(CollectionAction.Add, "t1", "t2", "c3") });

        var badges = (await ada.GetBadgesAsync()).Result;
        Assert.Equal(new[] { "Collector", "Social" }, badges.Where(b => b.Obtained).Select(b => b.Name));
        // The first badge in the list is the obtained Collector one: Silver level, achievement
        // 101, progress complete at 1.
        Assert.Equal((BadgeLevel.Silver, 101, 1f), (badges[0].Level, badges[0].AchievementId, badges[0].Progress));
        var profile = Assert.IsType<GamificationProfile>((await ada.GetProfileAsync()).Result);
        Assert.Equal((70, 3, 50, 100, 30, 1), (profile.Points.Value, profile.Level.Value, profile.LevelPoints.Value, profile.NextLevelPoints.Value, profile.PointsToNextLevel.Value, profile.Rank.Value));
        // 0.4 equals (70 - 50) / (100 - 50), the 20 points past LevelPoints out of the 50 between
        // LevelPoints and NextLevelPoints. This agrees with the 30 PointsToNextLevel above.
        Assert.Equal(0.4f, profile.Progress, 3);

        // Only ada, the one of the two who set Participating, is on the default board; the
        // favourite-users board also lists bob.
        Assert.Equal(new[] { "ada" }, (await ada.GetLeaderboardAsync()).Result.Select(p => p.Username));
        Assert.Equal(new[] { "ada", "bob" }, (await ada.GetLeaderboardAsync(LeaderboardType.FavouriteUsers)).Result.Select(p => p.Username));

        // Deleting returns the updated favourites list, which is empty once bob is gone.
        Assert.Empty((await ada.DeleteFavouriteUserAsync(found.Result.UserIdHash)).Result);
        Assert.Empty((await ada.GetFavouriteUsersAsync()).Result);
    }

    [Fact]
    public async Task UserlessCallsThrowAndUnknownProfilesAreNotFound()
    {
        var anonymous = _service.Anonymous();
        // Without a signed-in user these calls throw rather than send. GetBadgesAsync is the
        // exception: it returns a response that did not succeed.
        await Assert.ThrowsAsync<ArgumentException>(() => anonymous.GetProfileAsync());
        await Assert.ThrowsAsync<ArgumentException>(() => anonymous.GetLeaderboardAsync());
        await Assert.ThrowsAsync<ArgumentNullException>(() => anonymous.GetGenreRelationshipsAsync());
        await Assert.ThrowsAsync<ArgumentNullException>(() => anonymous.GetUserProductsAsync());
        Assert.False((await anonymous.GetBadgesAsync()).Succeeded);

        var (client, _) = await _service.SignedInAsync();
        await Assert.ThrowsAsync<ArgumentException>(() => client.SetProfileAsync(null));
        // An unknown gamertag, like a hash that matches no user below, comes back as a 404
        // response rather than an exception.
        Assert.Equal(HttpStatusCode.NotFound, (await client.FindProfileAsync("nobody")).StatusCode);
        var unknown = await client.AddFavouriteUserAsync("0000");
        Assert.False(unknown.Succeeded);
        Assert.Equal(HttpStatusCode.NotFound, unknown.StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.DeleteFavouriteUserAsync("0000")).StatusCode);
    }
}
