using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Relationships
{
    public class UnfavouriteRelation : RelationBase
    {
        public override RelationshipTypes Type
        {
            get { return RelationshipTypes.Unfavourite; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is favounrite that was added via autofavourite.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is auto favourite; otherwise, <c>false</c>.
        /// </value>
        public bool IsAutoFavourite { get; set; }

        /// <summary>
        /// Hides the base generic FromJToken so callers get an UnfavouriteRelation; reads the
        /// "autofavourite" key, whereas the favourite relation reads "auto".
        /// </summary>
        internal static UnfavouriteRelation FromJToken(JToken token)
        {
            UnfavouriteRelation result = FromJToken<UnfavouriteRelation>(token);
            // Value<bool> gives false when "autofavourite" is missing; an explicit JSON null throws,
            // which Relationship.FromJToken catches and turns into a null relationship.
            result.IsAutoFavourite = token.Value<bool>("autofavourite");

            return result;
        }
    }
}
