using Newtonsoft.Json.Linq;
using GarvaTo.Internal;
using System;
using GarvaTo.Types;
using GarvaTo.Internal.Parsing;
using System.Collections.Generic;

namespace GarvaTo.Private.Types.Relationships
{
    /// <summary>
    /// A user's relations with one entity in a territory, built from one JSON object of the
    /// relationships API.
    /// </summary>
    public class Relationship
    {
        /// <summary>
        /// Initializes a new instance of the Relationship class.
        /// </summary>
        public Relationship()
        {
            this.Relations = new List<RelationBase>();
        }

        /// <summary>
        /// Gets the name of the country code this entity is open in.
        /// </summary>
        /// <value>
        /// The name of the country code.
        /// </value>
        public string Territory { get; set; }

        /// <summary>
        /// Gets the entity this relationship is with. Doesn't support userized entities.
        /// <remarks>currently only entity type of musicartist is supported.</remarks>
        /// </summary>
        /// <value>
        /// The entity.
        /// </value>
        public MusicItem Entity { get; set; }

        /// <summary>
        /// Gets the relations.
        /// </summary>
        /// <value>
        /// The relations.
        /// </value>
        public List<RelationBase> Relations { get; set; }

        /// <summary>
        /// Never throws on malformed JSON; it logs and returns null, so callers and list results
        /// may hold null entries.
        /// </summary>
        internal static Relationship FromJToken(JToken token, IMusicClientSettings settings)
        {
            try
            {
                return ParseJson(token, settings);
            }
            catch (Exception ex)
            {
                DebugLogger.Instance.WriteLog("Exception when parsing Relationship: {0}", ex.Message);
                // Raw JSON is only written at verbose level, as it can be large.
                DebugLogger.Instance.WriteVerboseInfo("Raw JSON: {0}", token.ToString());

                return null;
            }
        }

        private static Relationship ParseJson(JToken token, IMusicClientSettings settings)
        {
            Relationship result = new Relationship();

            result.Territory = token.Value<string>("territory");

            JToken subject = token.Value<JToken>("subject");
            // An empty subject object leaves Entity null instead of attempting a parse.
            if (subject != null && subject.HasValues)
            {
                string type = subject.Value<string>("type");

                if (type == "musicartist")
                {
                    // Only "musicartist" is parsed directly; any other type, or a missing type,
                    // falls through to the best-effort artist parse below.
                    result.Entity = Artist.FromJTokenPrivate(subject, settings);
                }
                else
                {
                    // no support for any other entity type yet so need to try and work out what it is
                    result.Entity = TryParseUnknownEntity(subject, settings);
                }
            }

            // Each key under "relationtypes" names one relation; keys other than favourite and
            // unfavourite are ignored, so Relations may be empty even though the enum lists more
            // types.
            JObject relationshipTypes = token.Value<JObject>("relationtypes");
            if (relationshipTypes != null)
            {
                foreach (KeyValuePair<string, JToken> jsonRelationship in relationshipTypes)
                {
                    switch (jsonRelationship.Key)
                    {
                        case "favourite":
                            result.Relations.Add(FavouriteRelation.FromJToken(jsonRelationship.Value));
                            break;
                        case "unfavourite":
                            result.Relations.Add(UnfavouriteRelation.FromJToken(jsonRelationship.Value));
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null instead of throwing, so an unexpected subject shape does not discard the
        /// relations parsed from the same object.
        /// </summary>
        private static MusicItem TryParseUnknownEntity(JToken entity, IMusicClientSettings settings)
        {
            try
            {
                return Artist.FromJTokenPrivate(entity, settings);
            }
            catch (Exception ex)
            {
                DebugLogger.Instance.WriteLog("Exception when parsing unknown entity as musicartist: {0}", ex.Message);

                return null;
            }
        }
    }
}
