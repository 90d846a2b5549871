using System.Collections.Generic;
using System.Threading.Tasks;
using GarvaTo.Private.Commands.Relationships;
using GarvaTo.Private.Commands.Taste;
using GarvaTo.Private.Types.Relationships;
using Genre = GarvaTo.Types.Genre;

namespace GarvaTo
{
    public partial interface IMusicClient
    {
        /// <summary>
        /// Adds (or renews) a relationship of the user to an artist by id.
        /// </summary>
        Task<Response<RelationshipResponse>> AddRelationshipAsync(RelationshipTypes relationshipType, string entityId);

        /// <summary>
        /// Adds (or renews) a relationship of the user to an artist by name.
        /// </summary>
        Task<Response<RelationshipResponse>> AddRelationshipForNameAsync(RelationshipTypes relationshipType, string artistName);

        /// <summary>
        /// Checks whether the user has a relationship to an artist, by id or, when given, by name.
        /// </summary>
        Task<Response<RelationshipStatus>> CheckRelationshipExistsAsync(RelationshipTypes relationshipType, string entityId, string artistName = null);

        /// <summary>
        /// Gets the user's relationship to an artist, by id or, when given, by name.
        /// </summary>
        Task<Response<RelationshipResponse>> GetUserRelationshipAsync(RelationshipTypes relationshipType, string entityId, string artistName = null);

        /// <summary>
        /// Gets a page of the user's artist relationships of the types given (all types when none).
        /// </summary>
        Task<ListResponse<Relationship>> GetUserRelationshipsAsync(List<RelationshipTypes> filterRelationships = null, int startIndex = 0, int itemsPerPage = 10);

        /// <summary>
        /// Deletes a relationship of the user to an artist; true when it is gone.
        /// </summary>
        Task<Response<bool>> DeleteRelationshipAsync(RelationshipTypes relationshipType, string entityId);

        /// <summary>
        /// Gets the user's genre relationships.
        /// </summary>
        Task<ListResponse<GenreRelationship>> GetGenreRelationshipsAsync();

        /// <summary>
        /// Sets the user's relationships to the genres given.
        /// </summary>
        Task<Response> UpdateGenreRelationshipsAsync(IEnumerable<GenreRelationship> items);

        /// <summary>
        /// Gets the user's favourite genres.
        /// </summary>
        Task<ListResponse<Genre>> GetUserFavouriteGenresAsync();

        /// <summary>
        /// Likes the artists given; true when the service took them all.
        /// </summary>
        Task<Response<bool>> LikeArtistsAsync(List<string> entityIds);
    }

    public sealed partial class MusicClient
    {
        #region Taste and relationships

        public async Task<Response<RelationshipResponse>> AddRelationshipAsync(RelationshipTypes relationshipType, string entityId)
        {
            var command = await this.PrepareAsync(new AddRelationshipCommand { RelationshipType = relationshipType, EntityId = entityId });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<RelationshipResponse>> AddRelationshipForNameAsync(RelationshipTypes relationshipType, string artistName)
        {
            var command = await this.PrepareAsync(new AddRelationshipForNameCommand { RelationshipType = relationshipType, ArtistName = artistName });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<RelationshipStatus>> CheckRelationshipExistsAsync(RelationshipTypes relationshipType, string entityId, string artistName = null)
        {
            var command = await this.PrepareAsync(new CheckRelationshipExistsCommand { RelationshipType = relationshipType, EntityId = entityId, ArtistName = artistName });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<RelationshipResponse>> GetUserRelationshipAsync(RelationshipTypes relationshipType, string entityId, string artistName = null)
        {
            var command = await this.PrepareAsync(new GetUserRelationshipCommand { RelationshipType = relationshipType, EntityId = entityId, ArtistName = artistName });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<ListResponse<Relationship>> GetUserRelationshipsAsync(List<RelationshipTypes> filterRelationships = null, int startIndex = 0, int itemsPerPage = 10)
        {
            var command = await this.PrepareAsync(new GetUserRelationshipsCommand { FilterRelationships = filterRelationships, StartIndex = startIndex, ItemsPerPage = itemsPerPage });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<bool>> DeleteRelationshipAsync(RelationshipTypes relationshipType, string entityId)
        {
            var command = await this.PrepareAsync(new DeleteRelationshipCommand { RelationshipType = relationshipType, EntityId = entityId });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<ListResponse<GenreRelationship>> GetGenreRelationshipsAsync()
        {
            var command = await this.PrepareAsync(new GetGenreRelationshipsCommand());
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response> UpdateGenreRelationshipsAsync(IEnumerable<GenreRelationship> items)
        {
            var command = await this.PrepareAsync(new UpdateGenreRelationshipsCommand { Items = items });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<ListResponse<Genre>> GetUserFavouriteGenresAsync()
        {
            var command = await this.PrepareAsync(new GetUserFavouriteGenresCommand());
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<bool>> LikeArtistsAsync(List<string> entityIds)
        {
            var command = await this.PrepareAsync(new LikeArtistsCommand { EntityIds = entityIds });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        #endregion
    }
}
