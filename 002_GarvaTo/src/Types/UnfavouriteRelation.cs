/*
 * Models an unfavourite relation like the favourite one, but reads its auto flag from the
 * "autofavourite" key rather than "auto".
 */
using Newtonsoft.Json.Linq;

namespace GarvaTo.Types
{
    public class UnfavouriteRelation : RelationBase
    {
        public bool IsAutoFavourite { get; set; }

        public override RelationshipTypes Type
        {
            get { return RelationshipTypes.Unfavourite; }
        }

        internal static UnfavouriteRelation FromJToken(JToken token)
        {
            var relation = RelationBase.FromJToken<UnfavouriteRelation>(token);

            // A missing key leaves the flag false.
            relation.IsAutoFavourite = token.Value<bool>("autofavourite");

            return relation;
        }
    }
}
