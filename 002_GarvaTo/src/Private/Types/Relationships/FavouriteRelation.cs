using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Relationships
{
    public class FavouriteRelation : RelationBase
    {
        public override RelationshipTypes Type
        {
            get { return RelationshipTypes.Favourite; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is favounrite that was added via autofavourite.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is auto favourite; otherwise, <c>false</c>.
        /// </value>
        public bool IsAutoFavourite { get; set; }

        /// <summary>
        /// Hides the base generic FromJToken; reads the "auto" key, unlike UnfavouriteRelation
        /// which reads "autofavourite".
        /// </summary>
        internal static FavouriteRelation FromJToken(JToken token)
        {
            FavouriteRelation result = FromJToken<FavouriteRelation>(token);
            result.IsAutoFavourite = token.Value<bool>("auto");

            return result;
        }
    }
}
