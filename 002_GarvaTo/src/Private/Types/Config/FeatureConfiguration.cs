/*
 * Parses a store's feature flags and limits from JSON and detects whether two parsed sets differ.
 * FromJToken stops early if there is an error message. Otherwise it reads the flags, hands the
 * skip, on-demand and advertising sub-objects to their own FromJToken methods, and translates the
 * offline-station, client and download-mechanism values. HasChangedRelativeTo then compares a
 * subset of those fields, and relies on SkipSettings and OnDemandSettings to compare their own
 * parts.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Config
{
    public class FeatureConfiguration
    {
        /// <summary>
        /// The constructor gives the client list and the three settings objects non-null empty
        /// values. An error result therefore still has usable defaults, and HasChangedRelativeTo
        /// can dereference them.
        /// </summary>
        public FeatureConfiguration()
        {
            this.EnabledClients = new List<DeviceType>();
            this.SkipSettings = new SkipSettings();
            this.Advertising = new AdvertisingSettings();
            this.OnDemandSettings = new OnDemandSettings();
        }

        public string ErrorMessage { get; set; }

        public bool HasError { get; set; }

        public bool IsTwoGDownloadsEnabled { get; set; }

        public bool IsCreateRadioEnabled { get; set; }

        public List<DeviceType> EnabledClients { get; set; }

        public bool IsHighQualityAudioEnabled { get; set; }

        public bool? IsHighQualityAudioDefaultOverWifi { get; set; }

        public bool? IsHighQualityAudioDefaultOverCellular { get; set; }

        public bool IsGarvaToEnabled { get; set; }

        /// <summary>
        /// Zero when the JSON has no offlinestations block; int.MaxValue stands for unlimited.
        /// </summary>
        public int OfflineStationLimit { get; set; }

        public bool IsShareMixesEnabled { get; set; }

        public SkipSettings SkipSettings { get; set; }

        public OnDemandSettings OnDemandSettings { get; set; }

        public AdvertisingSettings Advertising { get; set; }

        public bool IsTrackThumbsEnabled { get; set; }

        public bool ParentalAdvisory { get; set; }

        public TrackDownloadMechanism TrackDownloadMechanism { get; set; }

        public bool IsSeedOnlyArtistMixAllowed { get; set; }

        public bool AreVouchersEnabled { get; set; }

        internal static FeatureConfiguration FromJToken(JToken content)
        {
            var configuration = new FeatureConfiguration();
            configuration.ErrorMessage = content.Value<string>("error");
            configuration.HasError = !string.IsNullOrEmpty(configuration.ErrorMessage);
            // Any non-empty error returns at once and leaves every other member at the
            // constructor's defaults.
            if (configuration.HasError)
            {
                return configuration;
            }

            // Missing boolean keys read as false and missing nullable ones as null, through
            // Json.NET's Value<T>.
            configuration.IsCreateRadioEnabled = content.Value<bool>("createradioenabled");
            configuration.EnabledClients = new List<DeviceType>();
            configuration.IsHighQualityAudioEnabled = content.Value<bool>("hqaudioenabled");
            configuration.IsHighQualityAudioDefaultOverCellular = content.Value<bool?>("hqaudiomobiledefaulton");
            configuration.IsHighQualityAudioDefaultOverWifi = content.Value<bool?>("hqaudiowifidefaulton");
            configuration.IsGarvaToEnabled = content.Value<bool>("garvatoenabled");
            configuration.IsShareMixesEnabled = content.Value<bool>("sharemixes");
            // A missing skipsallowed object still yields a SkipSettings, with a zero limit and a
            // zero period.
            configuration.SkipSettings = SkipSettings.FromJToken(content.SelectToken("skipsallowed"));
            configuration.IsTwoGDownloadsEnabled = content.Value<bool>("downloadsover2genabled");
            configuration.Advertising = AdvertisingSettings.FromJToken(content.SelectToken("advertising"));
            configuration.IsTrackThumbsEnabled = content.Value<bool>("trackthumbsenabled");
            configuration.ParentalAdvisory = content.Value<bool>("parentaladvisory");
            configuration.OnDemandSettings = OnDemandSettings.FromJToken(content.SelectToken("ondemandtracks"));
            configuration.IsSeedOnlyArtistMixAllowed = content.Value<bool>("seedonlyartistmix");
            configuration.AreVouchersEnabled = content.Value<bool>("vouchersenabled");

            var storedStationsAllowed = content.SelectToken("offlinestations");
            if (storedStationsAllowed != null)
            {
                // When unlimited is true, any limit value is ignored and the cap is int.MaxValue.
                var unlimitedStations = storedStationsAllowed.Value<bool>("unlimited");
                if (unlimitedStations)
                {
                    configuration.OfflineStationLimit = int.MaxValue;
                }
                else
                {
                    configuration.OfflineStationLimit = storedStationsAllowed.Value<int>("limit");
                }
            }

            var enabledDevices = content.SelectToken("enabledclients");
            if (enabledDevices != null)
            {
                foreach (var item in enabledDevices)
                {
                    // Unrecognised client names are ignored, so ["wp", "car"] yields only Wp.
                    switch (item.Value<string>())
                    {
                        case "wp":
                            configuration.EnabledClients.Add(DeviceType.Wp);
                            break;
                        case "web":
                            configuration.EnabledClients.Add(DeviceType.Web);
                            break;
                        case "xbox":
                            configuration.EnabledClients.Add(DeviceType.Xbox);
                            break;
                        case "tablet":
                            configuration.EnabledClients.Add(DeviceType.Tablet);
                            break;
                    }
                }
            }
            
            var trackMechanism = content.Value<string>("trackdownloadmechanism"); 
            // Only the exact lower-case string api selects Api; any other value, or no value,
            // means None.
            if (trackMechanism == "api")
            {
                configuration.TrackDownloadMechanism = TrackDownloadMechanism.Api;
            }
            else
            {
                configuration.TrackDownloadMechanism = TrackDownloadMechanism.None;
            }

            return configuration;
        }
        
        /// <summary>
        /// Returns true when features is null or any compared field differs. EnabledClients is
        /// compared as a set, using equal counts plus a full intersection, so [Wp, Web] against
        /// [Web, Wp] counts as unchanged. OnDemandSettings is checked only when this side has one.
        /// Fields outside the condition, such as Advertising, ParentalAdvisory and
        /// TrackDownloadMechanism, do not affect the result.
        /// </summary>
        internal bool HasChangedRelativeTo(FeatureConfiguration features)
        {
            if (features == null || this.IsCreateRadioEnabled != features.IsCreateRadioEnabled || this.EnabledClients.Count != features.EnabledClients.Count || CountEnabledClientsSharedWith(features.EnabledClients) != this.EnabledClients.Count || this.IsHighQualityAudioEnabled != features.IsHighQualityAudioEnabled || this.IsHighQualityAudioDefaultOverCellular != features.IsHighQualityAudioDefaultOverCellular || this.IsHighQualityAudioDefaultOverWifi != features.IsHighQualityAudioDefaultOverWifi || this.IsGarvaToEnabled != features.IsGarvaToEnabled || this.OfflineStationLimit != features.OfflineStationLimit || this.SkipSettings.HasChangedRelativeTo(features.SkipSettings) || (this.OnDemandSettings != null && this.OnDemandSettings.HasChangedRelativeTo(features.OnDemandSettings)) || this.IsTwoGDownloadsEnabled != features.IsTwoGDownloadsEnabled || this.IsSeedOnlyArtistMixAllowed != features.IsSeedOnlyArtistMixAllowed || this.AreVouchersEnabled != features.AreVouchersEnabled)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Intersect removes duplicates, so this counts distinct shared device types; for example,
        /// [Wp, Web, Xbox] with [Web, Xbox] gives 2.
        /// </summary>
        int CountEnabledClientsSharedWith(IEnumerable<DeviceType> featuresEnabledClients)
        {
            return this.EnabledClients.Intersect(featuresEnabledClients).Count();
        }
    }
}
