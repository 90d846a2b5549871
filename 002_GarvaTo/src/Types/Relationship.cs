/*
 * Parses a relationship payload into a territory, an optional subject entity and a list of typed
 * relations. FromJToken wraps ParseJson so that any parsing exception is logged, with the raw JSON
 * at verbose level, and becomes a null result instead of propagating. Subject entities are always
 * parsed as artists, but only unknown subject types get their own catch, so a failure there yields
 * a null Entity rather than a null Relationship.
 */
using System;
using System.Collections.Generic;
using GarvaTo.Internal;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Types
{
    /// <summary>
    /// Represents a subject music entity (e.g. Album, Artist, Track) together with
    /// the relations for that entity.
    /// </summary>
    public class Relationship
    {
        public Relationship()
        {
            this.Relations = new List<RelationBase>();
        }

        public string Territory { get; set; }

        public MusicItem Entity { get; set; }

        public List<RelationBase> Relations { get; set; }

        /// <summary>
        /// Returns null on any exception, so callers must check for null.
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
                DebugLogger.Instance.WriteVerboseInfo("Raw JSON: {0}", token.ToString(Newtonsoft.Json.Formatting.Indented));
                return null;
            }
        }

        private static Relationship ParseJson(JToken token, IMusicClientSettings settings)
        {
            var result = new Relationship();

            result.Territory = token.Value<string>("territory");

            var subject = token.Value<JToken>("subject");

            // A missing or empty subject leaves Entity null.
            if (subject != null && subject.HasValues)
            {
                string subjectType = subject.Value<string>("type");

                // A failure while parsing a "musicartist" subject propagates to FromJToken, unlike
                // other subject types.
                if (subjectType == "musicartist")
                {
                    result.Entity = Artist.FromJTokenPrivate(subject, settings);
                }
                else
                {
                    result.Entity = TryParseUnknownEntity(subject, settings);
                }
            }

            var allRelationTypes = token.Value<JObject>("relationtypes");

            if (allRelationTypes != null)
            {
                // Relations keep the property order of "relationtypes"; keys other than
                // "favourite" and "unfavourite" are skipped.
                foreach (var relationType in allRelationTypes)
                {
                    switch (relationType.Key)
                    {
                        case "favourite":
                            result.Relations.Add(FavouriteRelation.FromJToken(relationType.Value));
                            break;

                        case "unfavourite":
                            result.Relations.Add(UnfavouriteRelation.FromJToken(relationType.Value));
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Falls back to the artist parser for unrecognised subject types and swallows its failure,
        /// so the rest of the relationship still parses.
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
