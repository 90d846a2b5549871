/*
 * Models a favourite relation read from JSON: the shared timestamp comes from the base factory,
 * then the auto flag is read from the "auto" key.
 */
using Newtonsoft.Json.Linq;

namespace GarvaTo.Types
{
    public class FavouriteRelation : RelationBase
    {
        public bool IsAutoFavourite { get; set; }

        public override RelationshipTypes Type
        {
            get { return RelationshipTypes.Favourite; }
        }

        internal static FavouriteRelation FromJToken(JToken token)
        {
            var relation = RelationBase.FromJToken<FavouriteRelation>(token);

            relation.IsAutoFavourite = token.Value<bool>("auto");

            return relation;
        }
    }
}
