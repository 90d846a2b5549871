/*
 * Fetches a list of ads for the user in UserId with a GET to users/{UserId}/ads, describing the
 * wanted ads through query parameters. Each element of the reply's ads array is parsed with
 * Ad.FromJToken. BuildQueryStringParams always sends adtype, trigger, platform and playmode, and
 * it adds each other parameter only when its property is set.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GarvaTo.Commands;
using GarvaTo.Private.Types.Advertising;

namespace GarvaTo.Private.Commands.Advertising
{
    internal sealed class GetAdsCommand : JsonMusicClientCommand<ListResponse<Ad>>
    {
        /// <summary>
        /// Name of the array that ListItemResponseHandler reads from the reply.
        /// </summary>
        private const string ArrayNameAds = "ads";

        #region Request Properties

        /// <summary>
        /// Sent as the opaqueid parameter.
        /// </summary>
        public string Id { get; set; }

        public AdType AdType { get; set; }

        public AdTriggerType Trigger { get; set; }

        public int? Count { get; set; }

        public double? Latitude { get; set; }

        public double? Longitude { get; set; }

        public int? Width { get; set; }

        public int? Height { get; set; }

        /// <summary>
        /// Mcc and Mnc are ints, so they are sent without leading zeros; an Mnc of 7 goes out as
        /// "7".
        /// </summary>
        public int? Mcc { get; set; }

        public int? Mnc { get; set; }

        public string MixId { get; set; }

        public string AndroidAId { get; set; }

        public string AndroidId { get; set; }

        public string Idfa { get; set; }

        public string Waid { get; set; }

        public string Wuid { get; set; }

        public AdPlayMode PlayMode { get; set; }

        public string Manufacturer { get; set; }

        public string Model { get; set; }

        public GarvaTo.Types.Platform Platform { get; set; }

        /// <summary>
        /// True adds mode=preview; false sends no mode parameter at all.
        /// </summary>
        public bool IsPreview { get; set; }

        #endregion

        #region Overrides of JsonMusicClientCommand

        internal override string ContentType
        {
            get { return "application/vnd.nokia.ent.adlist+json"; }
        }

        internal override void AppendUriPath(StringBuilder uri)
        {
            // A missing UserId fails here with InvalidOperationException, while the URL is being
            // built.
            if (string.IsNullOrEmpty(UserId))
            {
                throw new System.InvalidOperationException("Cannot build the request URL without a valid UserId");
            }
            uri.AppendFormat("users/{0}/ads", UserId);
        }

        internal override List<KeyValuePair<string, string>> BuildQueryStringParams()
        {
            // These three enum values are always sent, each as its lowercased member name.
            var result = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("adtype", AdType.ToString().ToLowerInvariant()),
                new KeyValuePair<string, string>("trigger", Trigger.ToString().ToLowerInvariant()),
                new KeyValuePair<string, string>("platform", Platform.ToString().ToLowerInvariant())
            };

            // String properties are checked only against null, so an empty string is still sent,
            // as an empty parameter value.
            if (Id != null)
            {
                var param = new KeyValuePair<string, string>("opaqueid", Id);
                result.Add(param);
            }

            if (IsPreview)
            {
                var param = new KeyValuePair<string, string>("mode", "preview");
                result.Add(param);
            }

            // Optional parameters are appended in a fixed order and only when their nullable value
            // is set; a Count of 3 adds count=3.
            if (Count.HasValue)
            {
                var param = new KeyValuePair<string, string>("count", Count.Value.ToString());
                result.Add(param);
            }

            // InvariantCulture keeps a dot as the decimal separator, so a latitude of 51.5 is sent
            // as "51.5" even when the current culture writes "51,5".
            if (Latitude.HasValue)
            {
                var param = new KeyValuePair<string, string>("lat", Latitude.Value.ToString(CultureInfo.InvariantCulture));
                result.Add(param);
            }

            if (Longitude.HasValue)
            {
                var param = new KeyValuePair<string, string>("long", Longitude.Value.ToString(CultureInfo.InvariantCulture));
                result.Add(param);
            }

            if (Width.HasValue)
            {
                var param = new KeyValuePair<string, string>("w", Width.Value.ToString());
                result.Add(param);
            }

            if (Height.HasValue)
            {
                var param = new KeyValuePair<string, string>("h", Height.Value.ToString());
                result.Add(param);
            }

            if (MixId != null)
            {
                var param = new KeyValuePair<string, string>("mixid", MixId);
                result.Add(param);
            }

            if (Mcc.HasValue)
            {
                var param = new KeyValuePair<string, string>("mcc", Mcc.Value.ToString());
                result.Add(param);
            }

            if (Mnc.HasValue)
            {
                var param = new KeyValuePair<string, string>("mnc", Mnc.Value.ToString());
                result.Add(param);
            }

            if (Manufacturer != null)
            {
                var param = new KeyValuePair<string, string>("manufacturer", Manufacturer);
                result.Add(param);
            }

            if (Model != null)
            {
                var param = new KeyValuePair<string, string>("model", Model);
                result.Add(param);
            }

            if (Idfa != null)
            {
                var param = new KeyValuePair<string, string>("idfa", Idfa);
                result.Add(param);
            }

            if (AndroidAId != null)
            {
                var param = new KeyValuePair<string, string>("androidaid", AndroidAId);
                result.Add(param);
            }

            if (AndroidId != null)
            {
                var param = new KeyValuePair<string, string>("androidid", AndroidId);
                result.Add(param);
            }

            if (Waid != null)
            {
                var param = new KeyValuePair<string, string>("waid", Waid);
                result.Add(param);
            }

            if (Wuid != null)
            {
                var param = new KeyValuePair<string, string>("wuid", Wuid);
                result.Add(param);
            }
            
            {
                // playmode has no check and is always the last parameter, sent as the lowercased
                // name of PlayMode.
                var param = new KeyValuePair<string, string>("playmode", PlayMode.ToString().ToLowerInvariant());
                result.Add(param);
            }

            return result;
        }

        internal override ListResponse<Ad> HandleRawResponse(Response<Newtonsoft.Json.Linq.JObject> rawResponse)
        {
            // Each element of the ads array becomes an Ad through Ad.FromJToken; reading the list
            // itself is left to ListItemResponseHandler.
            return ListItemResponseHandler(rawResponse, ArrayNameAds, Ad.FromJToken);
        }

        #endregion
    }
}
