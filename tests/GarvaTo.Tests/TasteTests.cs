/*
 * Exercises MusicClient's artist relationship and genre-taste calls against the in-process music
 * service, and each test signs in a new anonymous user through the shared ServiceFixture. The
 * tests check both the results and the HTTP status codes. Together they pin down how the service
 * answers first and repeated adds, lookups by name, unknown artists and genres, deletions of
 * relations that are already gone, and empty lists.
 */
using System.Net;
using GarvaTo.Private.Types.Relationships;
using Xunit;

namespace GarvaTo.Tests;

/// <summary>Relationships to artists, genre taste, favourite genres and liked artists through MusicClient against the stand-in service.</summary>
public class TasteTests : IClassFixture<ServiceFixture>
{
    private readonly ServiceFixture _service;

    public TasteTests(ServiceFixture service) => _service = service;

    [Fact]
    public async Task RelationshipsAreAddedCheckedListedAndDeleted()
    {
        // A new user per test is what lets the exact list assertions below hold while all the
        // tests share one running service.
        var (client, _) = await _service.SignedInAsync();

        // The first add answers Created and fills the entity from the catalogue; its territory,
        // gb, matches the country code TestSettings reports.
        var added = await client.AddRelationshipAsync(RelationshipTypes.Favourite, "a1");
        Assert.Equal(HttpStatusCode.Created, added.StatusCode);
        Assert.True(added.Result.IsArtistInCatalogue);
        Assert.Equal(("a1", "The Lanterns", "gb"), (added.Result.Relationship.Entity.Id, added.Result.Relationship.Entity.Name, added.Result.Relationship.Territory));
        // Adding the same relationship again answers OK instead of Created.
        Assert.Equal(HttpStatusCode.OK, (await client.AddRelationshipAsync(RelationshipTypes.Favourite, "a1")).StatusCode);
        var byName = await client.AddRelationshipForNameAsync(RelationshipTypes.Favourite, "mira vale");
        Assert.Equal("a2", byName.Result.Relationship.Entity.Id);
        await client.AddRelationshipAsync(RelationshipTypes.Unfavourite, "a3");

        Assert.Equal(RelationshipStatus.UserRelationshipExists, (await client.CheckRelationshipExistsAsync(RelationshipTypes.Favourite, "a1")).Result);
        // With a null id, the check looks the artist up by name instead.
        Assert.Equal(RelationshipStatus.UserRelationshipExists, (await client.CheckRelationshipExistsAsync(RelationshipTypes.Favourite, null, "Mira Vale")).Result);
        var one = await client.GetUserRelationshipAsync(RelationshipTypes.Unfavourite, "a3");
        var relation = Assert.IsType<UnfavouriteRelation>(one.Result.Relationship.Relations.Single());
        // A five-minute window keeps the check independent of small clock differences between the
        // test and the service.
        Assert.True(relation.Timestamp > DateTime.UtcNow.AddMinutes(-5));

        var favourites = await client.GetUserRelationshipsAsync(new List<RelationshipTypes> { RelationshipTypes.Favourite });
        // Newest first: a2 was added after a1, so it leads.
        Assert.Equal(new[] { "a2", "a1" }, favourites.Result.Select(r => r.Entity.Id));
        var both = await client.GetUserRelationshipsAsync(new List<RelationshipTypes> { RelationshipTypes.Favourite, RelationshipTypes.Unfavourite });
        // Asking for two types merges them into one list, still newest first, so the later
        // Unfavourite of a3 comes before both favourites.
        Assert.Equal(new[] { "a3", "a2", "a1" }, both.Result.Select(r => r.Entity.Id));
        // Each entity carries only the relation type it was added with; index 1 is a2.
        Assert.IsType<FavouriteRelation>(both.Result[1].Relations.Single());

        var deleted = await client.DeleteRelationshipAsync(RelationshipTypes.Favourite, "a1");
        Assert.True(deleted.Result);
        // With no type list given, every remaining relationship is returned; a1 is gone, and a3
        // and a2 remain.
        Assert.Equal(new[] { "a3", "a2" }, (await client.GetUserRelationshipsAsync()).Result.Select(r => r.Entity.Id));
    }

    [Fact]
    public async Task GenreTasteAndLikedArtistsMakeTheFavouriteGenres()
    {
        var (client, _) = await _service.SignedInAsync();

        Assert.True((await client.UpdateGenreRelationshipsAsync(new[] { Like("g3"), Like("g1") })).Succeeded);
        // Sending Unknown for g1 removes its like rather than storing Unknown, which leaves only
        // g3 in the taste list.
        await client.UpdateGenreRelationshipsAsync(new[] { new GenreRelationship { GenreId = "g1", RelationshipType = GenreRelationshipType.Unknown } });
        var genres = await client.GetGenreRelationshipsAsync();
        var jazz = genres.Result.Single();
        Assert.Equal(("g3", GenreRelationshipType.Like), (jazz.GenreId, jazz.RelationshipType));

        // Liking artists stores each one as a Favourite relationship, as the check on a4 shows.
        var liked = await client.LikeArtistsAsync(new List<string> { "a4", "a2" });
        Assert.True(liked.Result);
        Assert.Equal(RelationshipStatus.UserRelationshipExists, (await client.CheckRelationshipExistsAsync(RelationshipTypes.Favourite, "a4")).Result);

        var favourites = await client.GetUserFavouriteGenresAsync();
        // The expected names and their exact order depend on the genre taste and the artists liked
        // above, so a change in how the service ranks favourite genres breaks this line.
        Assert.Equal(new[] { "Pop", "Jazz", "Electronic" }, favourites.Result.Select(g => g.Name));
    }

    [Fact]
    public async Task UnknownArtistsAndDeletedRelationsGiveTheirStatuses()
    {
        var (client, _) = await _service.SignedInAsync();

        // An artist missing from the catalogue is still accepted, but it is flagged with
        // IsArtistInCatalogue false.
        var unknown = await client.AddRelationshipAsync(RelationshipTypes.Favourite, "zz");
        Assert.True(unknown.Succeeded);
        Assert.False(unknown.Result.IsArtistInCatalogue);
        Assert.False((await client.AddRelationshipForNameAsync(RelationshipTypes.Favourite, "Nobody")).Result.IsArtistInCatalogue);
        // For an unknown artist the status is EntityNotFound, not NoRelationship.
        Assert.Equal(RelationshipStatus.EntityNotFound, (await client.CheckRelationshipExistsAsync(RelationshipTypes.Favourite, "zz")).Result);
        Assert.False((await client.GetUserRelationshipAsync(RelationshipTypes.Favourite, "zz")).Result.IsArtistInCatalogue);
        // The result is false as soon as any id is unknown, even though a1 is in the catalogue.
        Assert.False((await client.LikeArtistsAsync(new List<string> { "a1", "zz" })).Result);

        await client.AddRelationshipAsync(RelationshipTypes.Skip, "a5");
        Assert.True((await client.DeleteRelationshipAsync(RelationshipTypes.Skip, "a5")).Result);
        Assert.Equal(RelationshipStatus.NoRelationship, (await client.CheckRelationshipExistsAsync(RelationshipTypes.Skip, "a5")).Result);
        // After deletion the artist is still found in the catalogue, but Relationship comes back
        // null.
        var gone = await client.GetUserRelationshipAsync(RelationshipTypes.Skip, "a5");
        Assert.True(gone.Result.IsArtistInCatalogue);
        Assert.Null(gone.Result.Relationship);
        // Deleting a relation that is already gone still reports true.
        Assert.True((await client.DeleteRelationshipAsync(RelationshipTypes.Skip, "a5")).Result);

        var none = await client.GetUserRelationshipsAsync();
        // With nothing listed, the status is NotFound, yet Result is an empty list rather than
        // null, since Count is read on it. This shows that neither the unknown-artist favourite
        // nor the failed like left a listed relationship.
        Assert.Equal((HttpStatusCode.NotFound, 0), (none.StatusCode.Value, none.Result.Count));
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetGenreRelationshipsAsync()).StatusCode);
        var badGenre = await client.UpdateGenreRelationshipsAsync(new[] { Like("g1"), Like("nope") });
        Assert.Equal(HttpStatusCode.BadRequest, badGenre.StatusCode);
        Assert.Empty((await client.GetGenreRelationshipsAsync()).Result);
    }

    private static GenreRelationship Like(string genreId) => new() { GenreId = genreId, RelationshipType = GenreRelationshipType.Like };
}
