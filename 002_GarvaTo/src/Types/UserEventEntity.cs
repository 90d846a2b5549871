using System;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Types
{
    /// <summary>
    /// Represents an event entity, used for sending and responding to MUA events.
    /// </summary>
    public class UserEventEntity
    {
        /// <summary>
        /// Id of the entity. Cannot be used with Name; only one parameter should be present.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Name of the entity. Cannot be used with Id; only one parameter should be present.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Serialises this entity into a JToken for inclusion in a batch.
        /// </summary>
        public JToken ToJToken()
        {
            // An entity with neither value is rejected before anything is written.
            if (string.IsNullOrEmpty(this.Id) && string.IsNullOrEmpty(this.Name))
            {
                throw new InvalidOperationException("UserEventEntity must have an Id or Name.");
            }

            JObject json = new JObject();

            // If both are set, both are written; only one of them being present is not enforced.
            if (!string.IsNullOrEmpty(this.Id))
            {
                json.Add("id", this.Id);
            }

            if (!string.IsNullOrEmpty(this.Name))
            {
                json.Add("name", this.Name);
            }

            return json;
        }
    }
}
