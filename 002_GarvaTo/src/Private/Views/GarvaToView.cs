using System;
using System.Collections.Generic;
using GarvaTo.Commands;
using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using GarvaTo.Private.Internal;
using GarvaTo.Private.Types;
using GarvaTo.Private.Types.Views;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Views
{
    /// <summary>
    /// A View of the GarvaTo Service.
    /// </summary>
    public class GarvaToView : View
    {
        /// <summary>
        /// Initializes the SlotParseMappings.
        /// </summary>
        public GarvaToView()
        {
            // Slot names match case-insensitively.
            Dictionary<string, Action<JToken>> mappings = new Dictionary<string, Action<JToken>>(StringComparer.OrdinalIgnoreCase);

            // Featured stations are parsed as single Mix items from the slot's "items" list.
            mappings.Add("radioStations", delegate(JToken token) { FeaturedRadioStations = ParseNamedList(token, Mix.FromJTokenPrivate, "items"); });
            
            // Group slots use MixGroup.FromJToken, while GroupedMixesView uses
            // MixGroup.FromJTokenPrivate.
            mappings.Add("genreRadioGroups", delegate(JToken token) { GenreRadioGroups = ParseNamedList(token, MixGroup.FromJToken, "items"); });

            // The "generalRadioGroups" slot fills CategoryRadioGroups, so the slot name and the
            // property name differ.
            mappings.Add("generalRadioGroups", delegate(JToken token) { CategoryRadioGroups = ParseNamedList(token, MixGroup.FromJToken, "items"); });

            SlotParseMappings = mappings;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the list of featured Radio stations.
        /// </summary>
        public List<Mix> FeaturedRadioStations { get; set; }

        /// <summary>
        /// Gets or sets the list of genre based Radio groups.
        /// </summary>
        public List<MixGroup> GenreRadioGroups { get; set; }

        /// <summary>
        /// Gets or sets the list of category base Radio groups.
        /// </summary>
        public List<MixGroup> CategoryRadioGroups { get; set; }

        #endregion


        /// <summary>
        /// There is no CreateQueryParams override, so only the base parameters are sent.
        /// </summary>
        internal override string ViewPath
        {
            get
            {
                return "garvato";
            }
        }
    }
}
