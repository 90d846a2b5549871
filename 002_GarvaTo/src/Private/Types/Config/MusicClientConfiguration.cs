/*
 * Parses the client-level configuration (territory, exclusivity, overrides, currency format, and
 * sharing and privacy flags) from JSON and reports whether two parsed configurations differ.
 * FromJToken reads territory, exclusivity and overrides from the root of the JSON tree that
 * content belongs to. It reads every other field from content itself, and skips those fields when
 * content carries an error. HasChangedRelativeTo compares scalar fields directly and compares the
 * two string arrays as unordered sets.
 */
using System.Linq;
using GarvaTo.Types;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Config
{
    public class MusicClientConfiguration
    {
        public bool HasError { get; set; }

        public string ErrorMessage { get; set; }

        public string Territory { get; set; }

        public string CurrencyFormat { get; set; }

        public bool NpsDisabled { get; set; }

        public bool NmuVoucherRenewalEnabled { get; set; }

        public bool ParentalAdvisory { get; set; }

        public bool NotificationsEnabled { get; set; }

        public bool ShareCuratedMixEnabled { get; set; }

        public bool ShareArtistMixEnabled { get; set; }

        public bool SharePlayMeEnabled { get; set; }

        public bool StoreButtonEnabled { get; set; }

        public bool IsTrackThumbsEnabled { get; set; }

        public bool IsPreviewDisabled { get; set; }

        public bool IsAnonymousUsageEnabled { get; set; }

        /// <summary>
        /// After FromJToken this is empty rather than null whenever content has a root, including
        /// when the JSON lacks the array.
        /// </summary>
        public string[] Exclusivity { get; set; }

        public TrackDownloadMechanism TrackDownloadMechanism { get; set; }

        public string[] Overrides { get; set; }

        public static MusicClientConfiguration FromJToken(JToken content)
        {
            var configuration = new MusicClientConfiguration();
            // Root is the topmost token of the tree that contains content, so these three keys can
            // sit in an enclosing object above content; for a content with no parent, Root is
            // content itself.
            if (content.Root != null)
            {
                var territory = content.Root.Value<string>("territory");
                // An empty territory string is treated as absent and leaves Territory null.
                if (!string.IsNullOrEmpty(territory))
                {
                    configuration.Territory = territory;
                }
                var storedExclusivity = content.Root.Value<JArray>("exclusivity");
                // Each element is read as a string; a missing array becomes an empty array.
                configuration.Exclusivity = storedExclusivity != null ? storedExclusivity.Select(c => c.Value<string>()).ToArray() : new string[0];
                var storedOverrides = content.Root.Value<JArray>("overrides");
                configuration.Overrides = storedOverrides != null ? storedOverrides.Select(o => o.Value<string>()).ToArray() : new string[0];
            }
            
            // Read from content, not Root; the root fields above are kept even when this error is
            // set.
            configuration.ErrorMessage = content.Value<string>("error");
            configuration.HasError = !string.IsNullOrEmpty(configuration.ErrorMessage);
            if (!configuration.HasError)
            {
                // These keys are camel-cased, unlike the lower-case keys in FeatureConfiguration;
                // missing ones read as null, false or None.
                configuration.CurrencyFormat = content.Value<string>("currencyFormat");
                configuration.ParentalAdvisory = content.Value<bool>("parentalAdvisory");
                configuration.NpsDisabled = content.Value<bool>("npsDisabled");
                configuration.NmuVoucherRenewalEnabled = content.Value<bool>("nmuvoucherrenewals");
                configuration.NotificationsEnabled = content.Value<bool>("notificationsEnabled");
                configuration.IsTrackThumbsEnabled = content.Value<bool>("trackThumbsEnabled");
                configuration.ShareCuratedMixEnabled = content.Value<bool>("shareCuratedMixEnabled");
                configuration.ShareArtistMixEnabled = content.Value<bool>("shareArtistMixEnabled");
                configuration.SharePlayMeEnabled = content.Value<bool>("sharePlayMeEnabled");
                configuration.StoreButtonEnabled = content.Value<bool>("storeButtonEnabled");
                configuration.IsPreviewDisabled = content.Value<bool>("previewDisabled");
                configuration.IsAnonymousUsageEnabled = content.Value<bool>("anonymousUsageEnabled");
                var trackMechanism = content.Value<string>("trackDownloadMechanism"); 
                // The match is case-sensitive: only api selects Api, and anything else or a
                // missing key gives None.
                if (trackMechanism == "api")
                {
                    configuration.TrackDownloadMechanism = TrackDownloadMechanism.Api;
                }
                else
                {
                    configuration.TrackDownloadMechanism = TrackDownloadMechanism.None;
                }
            }

            return configuration;
        }
    
        /// <summary>
        /// Unlike StoreConfiguration and FeatureConfiguration, a null argument throws
        /// ArgumentNullException instead of counting as a change.
        /// </summary>
        internal bool HasChangedRelativeTo(MusicClientConfiguration configuration)
        {
            if (configuration == null)
            {
                throw new System.ArgumentNullException("configuration");
            }

            // First pass: any scalar difference, or one side having an array where the other has
            // null, counts as a change.
            if (this.HasError != configuration.HasError || 
                this.ErrorMessage != configuration.ErrorMessage || 
                this.Territory != configuration.Territory ||
                this.CurrencyFormat != configuration.CurrencyFormat || 
                this.NpsDisabled != configuration.NpsDisabled || 
                this.NmuVoucherRenewalEnabled != configuration.NmuVoucherRenewalEnabled || 
                this.NotificationsEnabled != configuration.NotificationsEnabled ||
                this.IsTrackThumbsEnabled != configuration.IsTrackThumbsEnabled ||
                this.ParentalAdvisory != configuration.ParentalAdvisory ||
                this.ShareCuratedMixEnabled != configuration.ShareCuratedMixEnabled ||
                this.ShareArtistMixEnabled != configuration.ShareArtistMixEnabled ||
                this.SharePlayMeEnabled != configuration.SharePlayMeEnabled || 
                this.StoreButtonEnabled != configuration.StoreButtonEnabled ||
                this.IsPreviewDisabled != configuration.IsPreviewDisabled ||
                this.IsAnonymousUsageEnabled != configuration.IsAnonymousUsageEnabled ||
                (this.Exclusivity == null && configuration.Exclusivity != null) || 
                (this.Exclusivity != null && configuration.Exclusivity == null) ||
                (this.Overrides == null && configuration.Overrides != null) ||
                (this.Overrides != null && configuration.Overrides == null) ||
                this.TrackDownloadMechanism != configuration.TrackDownloadMechanism)
            {
                return true;
            }
            
            // Arrays are compared as sets, using equal lengths and a full intersection. For
            // example, ["a","b"] against ["b","a"] gives counts of 2 and 2 and an intersection of
            // 2, so there is no change. ["a","b"] against ["a","c"] gives an intersection of 1, so
            // that is a change.
            if (this.Exclusivity != null && configuration.Exclusivity != null)
            {
                if (this.Exclusivity.Count() != configuration.Exclusivity.Count() ||
                    this.Exclusivity.Intersect(configuration.Exclusivity).Count() != this.Exclusivity.Count())
                {
                    return true;
                }
            }
            
            // Overrides use the same length-and-intersection rule as Exclusivity.
            if (this.Overrides != null && configuration.Overrides != null)
            {
                if (this.Overrides.Count() != configuration.Overrides.Count() ||
                    this.Overrides.Intersect(configuration.Overrides).Count() != this.Overrides.Count())
                {
                    return true;
                }
            }
            
            // False only when every check above found no difference.
            return false;
        }
    }
}
