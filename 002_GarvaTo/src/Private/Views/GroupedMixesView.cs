using System;
using System.Collections.Generic;
using GarvaTo.Commands;
using GarvaTo.Internal;
using GarvaTo.Private.Internal;
using GarvaTo.Private.Types;
using GarvaTo.Private.Types.Views;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Views
{
    /// <summary>
    /// A view containing Radio groups.
    /// </summary>
    public class GroupedMixesView : View
    {
        /// <summary>
        /// Initializes the SlotParseMappings.
        /// </summary>
        public GroupedMixesView()
        {
            // Slot names match case-insensitively.
            Dictionary<string, Action<JToken>> mappings = new Dictionary<string, Action<JToken>>(StringComparer.OrdinalIgnoreCase);

            // This slot is handled by ParseMixGroups, not by ParseNamedList.
            mappings.Add("radioStationGroupedMixes", ParseMixGroups);

            SlotParseMappings = mappings;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the number of Radios to show within each group.
        /// </summary>
        public int MixCount { get; set; }

        /// <summary>
        /// Gets or sets the type of Radio groups to display.
        /// </summary>
        public GroupType GroupType { get; set; }

        /// <summary>
        /// Gets or sets the list of Radio groups.
        /// </summary>
        public IList<MixGroup> MixGroups { get; set; }

        /// <summary>
        /// Gets or sets whether to include featured artists on radios
        /// </summary>
        public bool ShowFeaturedArtists { get; set; }

        #endregion

        internal override string ViewPath
        {
            get
            {
                return "groupedmixes";
            }
        }

        internal override List<KeyValuePair<string, string>> CreateQueryParams()
        {
            List<KeyValuePair<string, string>> queryParams = base.CreateQueryParams();

            // A MixCount of 0, which is the unset default, sends "3". Any other value is sent as
            // it is, e.g. 5 sends "5".
            queryParams.Add("ll-radiostationlist", this.MixCount != 0 ? this.MixCount.ToString() : "3");
            
            string groupType = null;
            // A GroupType other than these two cases leaves groupType null, so no
            // radiostationgroup parameter is added.
            switch (this.GroupType)
            {
                case GroupType.GenreRadioStation:
                    groupType = "GenreRadioStationGroup";
                    break;

                case GroupType.GeneralRadioStation:
                    groupType = "GeneralRadioStationGroup";
                    break;
            }

            if (this.ShowFeaturedArtists)
            {
                // This is added only when ShowFeaturedArtists is true. It goes into the list
                // before radiostationgroup.
                queryParams.Add(new KeyValuePair<string, string>("view", "limitedlisttopftartists"));
            }

            queryParams.AddIfNotNull("radiostationgroup", groupType);

            return queryParams;
        }

        /// <summary>
        /// Expects the slot to contain an "items" array. Each element becomes one MixGroup, in
        /// reply order.
        /// </summary>
        private void ParseMixGroups(JToken item)
        {
            JArray groupsArray = item.Value<JArray>("items");
            // The list is replaced on each call, so groups from an earlier parse are dropped.
            this.MixGroups = new List<MixGroup>();

            foreach(JToken groupSlotItem in groupsArray)
            {
                this.MixGroups.Add(MixGroup.FromJTokenPrivate(groupSlotItem));
            }
        }
    }
}
