/*
 * Outcomes of a relationship existence check, each chosen from the HTTP status code.
 */
namespace GarvaTo.Private.Types.Relationships
{
    public enum RelationshipStatus
    {
        Unknown,

        NoRelationship,

        UserRelationshipExists,

        EntityNotFound
    }
}
