using System.Net.Http;

using GarvaTo.Commands;

namespace GarvaTo.Private.Commands.Relationships
{
    /// <summary>
    /// Used to delete a user's relationship to a song.
    /// </summary>
    internal class DeleteRelationshipCommand : RelationshipCommandBase<bool>
    {
        internal override HttpMethod HttpMethod
        {
            get
            {
                return HttpMethod.Delete;
            }
        }

        /// <summary>
        /// Always reports a parsed response. The result is true only for 204 or 404, and any other
        /// status yields false.
        /// </summary>
        protected override bool TryParseResponse(Response<string> response, out bool result)
        {
            // 204 - removed relationship,  404 - no relationship to remove.
            result = response.StatusCode.Value == System.Net.HttpStatusCode.NoContent || response.StatusCode.Value == System.Net.HttpStatusCode.NotFound;

            return true;
        }
    }
}
