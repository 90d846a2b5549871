/*
 * Relationship kinds; their lower-cased member names form URI path segments and query values.
 */
namespace GarvaTo.Private.Types.Relationships
{
    public enum RelationshipTypes
    {
        Favourite,

        Unfavourite,

        Play,

        Skip,

        Seed,

        Scan,

        Buy
    }
}
