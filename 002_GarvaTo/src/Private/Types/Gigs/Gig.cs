/*
 * Builds a Gig from one JSON object. Scalar fields are read by name, the venue object goes to
 * Venue.FromJToken, and the providers and performers arrays go through ArrayJsonProcessor with
 * Provider.FromJToken and Artist.FromJTokenPerformer as the per-item converters. The start time is
 * assigned only when its field parses.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using GarvaTo.Commands;
using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using GarvaTo.Types;
namespace GarvaTo.Private.Types.Gigs
{
    public sealed class Gig
    {
        #region Properties

        public string Name { get; set; }
        public string Id { get; set; }
        public string Type { get; set; }
        public string GigProvider { get; set; }

        public bool HasTickets { get; set; }

        public bool DateOnly { get; set; }

        public DateTime StartTime { get; set; }

        public IList<Artist> Performers { get; set; }

        public Venue Venue { get; set; }

        public IList<Provider> GigProviders { get; set; } 
        #endregion

        #region Internal Methods

        internal static Gig FromJToken(JToken item, IMusicClientSettings settings)
        {
            // Value<bool> gives false for a missing hastickets or dateonly property, so absent and
            // false look the same.
            var gig = new Gig
            {
                Name = item.Value<string>("name"),
                Id = item.Value<string>("id"),
                Type = item.Value<string>("type"),
                GigProvider = item.Value<string>("provider"),
                HasTickets = item.Value<bool>("hastickets"),
                DateOnly = item.Value<bool>("dateonly"),
                Venue = Venue.FromJToken(item.Value<JToken>("venue")),
            };
            
            gig.GigProviders = new ArrayJsonProcessor()
                .ParseList(item.Value<JArray>("providers"), null, Provider.FromJToken, settings);

            gig.Performers = new ArrayJsonProcessor()
                .ParseList(item.Value<JArray>("performers"), null, Artist.FromJTokenPerformer, settings);

            // When starttime is missing or fails to parse, StartTime keeps default(DateTime),
            // which is DateTime.MinValue.
            DateTime starttime;
            if (item.TryParseLocalDateValue("starttime", out starttime))
            {
                gig.StartTime = starttime;
            }

            return gig;
        }
        #endregion
    }
}
