using System.Collections.Generic;
using System.Linq;
using GarvaTo.Private.Types.Radio;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Types
{
    /// <summary>
    /// The seeds, and optionally the play session options, that define a mix or radio station.
    /// </summary>
    public class SeedCollection : List<Seed>
    {
        /// <summary>
        /// Creates a collection holding the given seeds, e.g.
        /// new SeedCollection(new Seed { Type = SeedType.ArtistId, Id = "a1" }).
        /// </summary>
        public SeedCollection(params Seed[] seeds)
            : base(seeds)
        {
        }

        /// <summary>
        /// The service's hash of these parameters, if known.
        /// </summary>
        public string ParameterHash { get; set; }

        /// <summary>
        /// The play session options that go with the seeds, if any.
        /// </summary>
        public PlaySessionOptions Options { get; set; }

        /// <summary>
        /// Reads a seed collection object: "seeds", and "options" and "paramhash" when present.
        /// </summary>
        internal static SeedCollection Parse(string json)
        {
            JObject parameters = JObject.Parse(json);
            SeedCollection collection = new SeedCollection();

            JArray seeds = parameters["seeds"] as JArray;
            if (seeds != null)
            {
                collection.AddRange(seeds.Select(Seed.FromJToken));
            }

            JToken options = parameters["options"];
            if (options != null)
            {
                collection.Options = PlaySessionOptions.FromJToken(options);
            }

            collection.ParameterHash = parameters.Value<string>("paramhash");
            return collection;
        }

        /// <summary>
        /// Adds "seeds" to the target, "options" when Options is set, and "paramhash" when asked
        /// for and ParameterHash is set.
        /// </summary>
        internal void WriteTo(JObject target, bool includeParameterHash)
        {
            target.Add("seeds", new JArray(this.Select(seed => seed.ToJToken())));

            if (this.Options != null)
            {
                this.Options.WriteTo(target);
            }

            if (includeParameterHash && !string.IsNullOrEmpty(this.ParameterHash))
            {
                target.Add("paramhash", this.ParameterHash);
            }
        }
    }
}
