using GarvaTo.Internal;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Collection
{
    public sealed class CollectionChangeItem
    {
        public CollectionChangeItem()
        {
        }

        /// <summary>
        /// The params array is stored as given, not copied.
        /// </summary>
        public CollectionChangeItem(CollectionAction action, params string[] itemIds)
        {
            Action = action;
            ItemIds = itemIds;
        }

        public CollectionAction Action { get; set; }
        public string[] ItemIds { get; set; }

        public JToken ToJToken(IMusicClientSettings settings = null)
        {
            // The action name is sent in lower case; Json.NET adds each id as its own array element.
            return new JObject { { "action", this.Action.ToString().ToLowerInvariant() }, { "ids", new JArray { ItemIds } } };
        }
    }
}
