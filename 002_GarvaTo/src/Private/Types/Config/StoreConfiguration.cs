/*
 * Groups a store's territory, exclusivity list and feature configuration, and decides whether
 * another instance differs from this one; each check returns true as soon as it finds a
 * difference.
 */
using System.Linq;

namespace GarvaTo.Private.Types.Config
{
    public class StoreConfiguration
    {
        public string Territory { get; set; }

        public string[] Exclusivity { get; set; }

        public FeatureConfiguration FeatureConfiguration { get; set; }

        public bool HasChangedRelativeTo(StoreConfiguration storeConfiguration)
        {
            // A null argument counts as a change.
            if (storeConfiguration == null)
            {
                return true;
            }

            // Territory uses ordinal string equality, so differences in case count as changes.
            if (this.Territory != storeConfiguration.Territory)
            {
                return true;
            }
                
            if ((this.Exclusivity != null && storeConfiguration.Exclusivity == null) || (this.Exclusivity == null && storeConfiguration.Exclusivity != null))
            {
                return true;
            }

            // Exclusivity is order-sensitive here: ["a","b"] against ["b","a"] is a change, unlike
            // the set comparison in MusicClientConfiguration.
            if (this.Exclusivity != null && storeConfiguration.Exclusivity != null && !this.Exclusivity.SequenceEqual(storeConfiguration.Exclusivity))
            {
                return true;
            }

            if (this.FeatureConfiguration == null && storeConfiguration.FeatureConfiguration != null)
            {
                return true;
            }

            if (this.FeatureConfiguration != null && storeConfiguration.FeatureConfiguration == null)
            {
                return true;
            }
            
            // When both feature configurations are present, the decision passes to
            // FeatureConfiguration.HasChangedRelativeTo.
            if (this.FeatureConfiguration != null && storeConfiguration.FeatureConfiguration != null && this.FeatureConfiguration.HasChangedRelativeTo(storeConfiguration.FeatureConfiguration))
            {
                return true;
            }

            return false;
        }
    }
}
