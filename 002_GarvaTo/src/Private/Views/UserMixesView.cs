/*
 * Parses the usermixes view. The recommendedMixGroups slot keeps only the Id of each mix group in
 * its named list, and the recommendedMixes slot keeps full Mix objects from Mix.FromJTokenPrivate.
 * The base View matches slot names without regard to case and supplies the query parameters.
 */
namespace GarvaTo.Private.Views
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json.Linq;
    using global::GarvaTo.Types;

    public class UserMixesView : View
    {
        #region Constructor
        public UserMixesView()
        {
            var slotMappings = new Dictionary<string, Action<JToken>>(StringComparer.OrdinalIgnoreCase);
            slotMappings.Add("recommendedMixGroups", token =>
                                {
                                    // Each group is fully parsed by MixGroup.FromJToken, and then
                                    // everything except Id is discarded.
                                    RecommendedMixGroupIds = ParseNamedList(token, (x, y)=>
                                        MixGroup.FromJToken(x, y).Id);
                                });

            slotMappings.Add("recommendedMixes", token => RecommendedMixes = ParseNamedList(token, Mix.FromJTokenPrivate));
            SlotParseMappings = slotMappings;
        }
        #endregion

        #region Properties

        public List<Mix> RecommendedMixes { get; set; }

        public List<string> RecommendedMixGroupIds { get; set; }
        #endregion
        
        #region Overrides

        internal override string ViewPath
        {
            get { return "usermixes"; }
        }
        #endregion
    }
}
