using System;
using System.Collections.Generic;
using System.Linq;
using GarvaTo.Internal;
using GarvaTo.Internal.Parsing;
using Newtonsoft.Json.Linq;
using GarvaTo.Private.Commands;
using GarvaTo.Private.Types;
using GarvaTo.Private.Types.PrivatePartials;

namespace GarvaTo.Types
{
    /// <summary>
    /// Represents a user interaction event.
    /// </summary>
    public sealed class UserEvent
    {
        /// <summary>
        /// Events default to Secondary priority unless the caller changes it.
        /// </summary>
        public UserEvent()
        {
            Priority = EventPriority.Secondary;
        }

        /// <summary>
        /// The caller's name.
        /// </summary>
        /// <remarks>
        /// This should be the unique business name (e.g. "WindowsPhone"). 
        /// This property will be set to your app package name when using the client SDK.
        /// </remarks>
        public string Client { get; set; }

        /// <summary>
        /// An ID for this client UI experience.  
        /// Not used for filtering.
        /// </summary>
        public string ClientVersion { get; set; }

        /// <summary>
        /// The UserEvent client type <see cref="GarvaTo.Types.UserEventClientType"/>
        /// </summary>
        public UserEventClientType ClientType { get; set; }

        /// <summary>
        /// The UTC time that the event occurred on the client device.
        /// </summary>
        public DateTime DateTime { get; set; }

        /// <summary>
        /// The primary client action being performed, for example Like or Play <see cref="GarvaTo.Types.UserEventAction"/>
        /// </summary>
        public UserEventAction Action { get; set; }

        /// <summary>
        /// The secondary client action being performed <see cref="GarvaTo.Types.UserEventTarget"/> 
        /// </summary>
        public UserEventTarget Target { get; set; }

        /// <summary>
        /// The location that the user was in when performing this event <see cref="GarvaTo.Types.Location"/>
        /// </summary>
        public Location Location { get; set; }

        /// <summary>
        /// An product that this event relates to, i.e. the track data that the event is all about <see cref="GarvaTo.Types.Product"/>
        /// </summary>
        public Product Product { get; set; }

        /// <summary>
        /// A mix that this event relates to <see cref="GarvaTo.Types.Mix"/>
        /// </summary>
        public Mix Mix { get; set; }

        /// <summary>
        /// Amount of events for this type of app/client.
        /// </summary>
        public int? Offset { get; set; }

        /// <summary>
        /// Reads only the core fields. FromJTokenPrivate reads the full set.
        /// </summary>
        internal static UserEvent FromJToken(JToken item, IMusicClientSettings settings)
        {
            return new UserEvent
            {
                Action = ParseHelper.ParseEnumOrDefault<UserEventAction>(item.Value<string>("action"), UserEventAction.Unknown),
                Client = item.Value<string>("client"),
                ClientVersion = item.Value<string>("clientversion"),
                DateTime = item.Value<DateTime>("datetime"),
                Location = Location.FromJToken(item["location"]),
                Mix = Mix.FromJToken(item["mix"], settings),
                Offset = item.Value<int?>("offset"),
                Product = Product.FromJToken(item["product"], settings),
                Target = ParseHelper.ParseEnumOrDefault<UserEventTarget>(item.Value<string>("target"), UserEventTarget.Unknown),
                ClientType = ParseHelper.ParseEnumOrDefault<UserEventClientType>(item.Value<string>("clienttype"), UserEventClientType.Unknown)
            };
        }

        /// <summary>
        /// Serialises this UserEvent into a JToken for inclusion in a batch.
        /// </summary>
        /// <param name="minimalJson">True if the event should be serialised minimally.</param>
        public JToken ToJToken(bool minimalJson = false)
        {
            JObject jObj = new JObject();
            jObj.Add("type", "userevent");
            // Strings are cut to the limit given, e.g. a limit of 2 turns Territory "GBR" into
            // "GB".
            AddIfNotNull(jObj, "sessionid", SessionId, 50);
            AddIfNotNull(jObj, "clientversion", ClientVersion, 50);
            AddIfNotNull(jObj, "deviceid", DeviceId, 50);
            if (ClientType != UserEventClientType.Unknown) jObj.Add("clienttype", ClientType.ToString());
            jObj.Add("visibility", Visibility.ToString().ToLowerInvariant());
            // "Z" is written as a literal without any conversion, so DateTime must already be UTC.
            // FromJTokenPrivate converts to UTC for this reason.
            jObj.Add("datetime", DateTime.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", System.Globalization.CultureInfo.InvariantCulture));
            jObj.Add("action", Action.ToString().ToLowerInvariant());
            if (Target != UserEventTarget.Unknown) jObj.Add("target", Target.ToString().ToLowerInvariant());
            if (Offset.HasValue)
            {
                // Written only when Offset has a value.
                jObj.Add("offset", Offset);
            }

            if (Location != null) jObj.Add("location", Location.ToJToken());
            AddIfNotNull(jObj, "territory", Territory, 2);

            if (Product != null)
            {
                // The minimal form passes false as the second argument; the full form passes true.
                jObj.Add("product", Product.ToJToken(minimalJson, !minimalJson));
            }

            if (Mix != null)
            {
                jObj.Add("mix", Mix.ToUserHistoryJToken());
            }

            // Add entity after product and mix as this is the preferred location for those entities
            if (Entity != null)
            {
                jObj.Add("entity", Entity.ToJToken());
            }

            AddIfNotNull(jObj, "playsessionid", PlaySessionId, 50);
            AddIfNotNull(jObj, "mcc", Mcc, 3);
            AddIfNotNull(jObj, "mnc", Mnc, 3);
            AddIfNotNull(jObj, "devicemodel", DeviceModel, 50);
            AddIfNotNull(jObj, "manufacturer", Manufacturer, 50);
            AddIfNotNull(jObj, "adid", AdId, 50);
            AddIfNotNull(jObj, "imei", Imei, 16);
            if (Connection != ConnectionType.Unknown) jObj.Add("connection", Connection.ToString().ToLowerInvariant());
            AddIfNotNull(jObj, "sourceuri", SourceUri, 200);
            if (SourcePage != null) AddIfNotNull(jObj, "sourcepage", SourcePage.ToLowerInvariant());
            if (SourceSubPage != null) AddIfNotNull(jObj, "sourcesubpage", SourceSubPage.ToLowerInvariant());
            if (SourceControl != null) AddIfNotNull(jObj, "sourcecontrol", SourceControl.ToLowerInvariant());
            // Written only when set, so an index of 0 is still sent.
            if (SourceIndex.HasValue) jObj.Add("sourceindex", SourceIndex.Value);
            AddIfNotNull(jObj, "targetid", TargetId);
            AddIfNotNull(jObj, "sourcetag", SourceTag, 20);
            AddIfNotNull(jObj, "navigateuri", NavigateUri, 200);
            if (NavigatePage != null) AddIfNotNull(jObj, "navigatepage", NavigatePage.ToLowerInvariant());
            if (NavigateSubPage != null) AddIfNotNull(jObj, "navigatesubpage", NavigateSubPage.ToLowerInvariant());
            AddIfNotNull(jObj, "referreruri", ReferrerUri, 200);
            AddIfNotNull(jObj, "linkid", LinkId, 50);
            AddIfNotNull(jObj, "affiliateid", AffiliateId, 50);
            if (Initiator != UserEventInitiator.Unknown) jObj.Add("initiator", Initiator.ToString().ToLowerInvariant());
            if (StartContext != null) AddIfNotNull(jObj, "startcontext", StartContext.ToLowerInvariant());
            if (EventPhase != null) AddIfNotNull(jObj, "eventphase", EventPhase.ToLowerInvariant());
            // Each snapshot entry becomes a property of "measures". Adding a duplicate key to a
            // JObject throws.
            if (SnapshotValues != null)
            {
                JObject jMeasures = new JObject();
                foreach (var kvp in SnapshotValues) jMeasures.Add(kvp.Key, kvp.Value);
                jObj.Add("measures", jMeasures);
            }
            // Zero or negative durations are omitted. The value is fractional milliseconds, e.g.
            // 1.5 s is written as 1500.
            if (ElapsedTime.TotalMilliseconds > 0) jObj.Add("elapsedtimems", ElapsedTime.TotalMilliseconds);
            AddIfNotNull(jObj, "osversion", OSversion, 20);
            if (Score.HasValue) jObj.Add("score", Score.Value);
            AddIfNotNull(jObj, "usercomment", UserComment, 1000);
            AddIfNotNull(jObj, "jobref", JobRef, 50);
            AddIfNotNull(jObj, "runref", RunRef, 50);
            AddIfNotNull(jObj, "email", Email, 75);
            if (Activity != UserEventActivity.None) jObj.Add("activity", Activity.ToString().ToLowerInvariant());
            AddIfNotNull(jObj, "timingcontext", TimingContext);
            AddIfNotNull(jObj, "client", Client);
            if (AdType != null) AddIfNotNull(jObj, "adtype", AdType.ToLowerInvariant());
            // Written as the enum name, lower-cased.
            if (AudioQuality.HasValue) AddIfNotNull(jObj, "audioquality", AudioQuality.ToString().ToLowerInvariant());
            if (Variants != null)
            {
                // Variants are of the form K:V, space separated
                string encoded = string.Empty;

                // {"a":"1","b":"2"} encodes as "a:1 b:2". An empty dictionary gives "". A key or
                // value containing a space or colon cannot be split back apart by
                // FromJTokenPrivate.
                foreach (KeyValuePair<string, string> kvp in Variants)
                {
                    encoded += string.Format("{0}:{1} ", kvp.Key, kvp.Value);
                }

                jObj.Add("variants", encoded.TrimEnd(' '));
            }

            if (PlayType != UserEventPlayType.Unspecified) jObj.Add("clientplaytype", PlayType.ToString().ToLowerInvariant());
            if (!string.IsNullOrEmpty(PlaylistId)) jObj.Add("playlistid", PlaylistId);
            if (!string.IsNullOrEmpty(SubscriptionId)) jObj.Add("subscriptionid", SubscriptionId);
            if (!string.IsNullOrEmpty(AppStoreName)) jObj.Add("appstorename", AppStoreName);
            // "ispreload" is sent only on AppStart events, and then even when it is false.
            if (Action == UserEventAction.AppStart) jObj.Add("ispreload", IsPreload);
            if (!string.IsNullOrEmpty(Timezone)) jObj.Add("timezone", Timezone);

            // Search fields are appended last.
            ApplySearchSchema(jObj);

            return jObj;
        }

        /// <summary>
        /// Full inverse of ToJToken, used for cached events. Visibility defaults to Private when
        /// missing or unrecognised, and DateTime is normalised to UTC.
        /// </summary>
        public static UserEvent FromJTokenPrivate(JToken item, IMusicClientSettings settings = null)
        {
            UserEvent userEvent = new UserEvent
            {
                // Parse mandatory strings and standard enums
                Action = ParseHelper.ParseEnumOrDefault<UserEventAction>(item.Value<string>("action"), UserEventAction.Unknown),
                Client = item.Value<string>("client"),
                ClientVersion = item.Value<string>("clientversion"),
                DateTime = item.Value<DateTime>("datetime").ToUniversalTime(),
                Location = Location.FromJTokenPrivate(item["location"]),
                Mix = Mix.FromJTokenPrivate(item["mix"], settings),
                Offset = item.Value<int?>("offset"),
                Product = Product.FromJTokenPrivate(item["product"], settings),
                Target = ParseHelper.ParseEnumOrDefault<UserEventTarget>(item.Value<string>("target"), UserEventTarget.Unknown),
                ClientType = ParseHelper.ParseEnumOrDefault<UserEventClientType>(item.Value<string>("clienttype"), UserEventClientType.Unknown),

                // Additional Info parameters
                Id = item.Value<string>("id"),
                UserId = item.Value<string>("userid"),
                SessionId = item.Value<string>("sessionid"),
                DeviceId = item.Value<string>("deviceid"),
                AdId = item.Value<string>("adid"),
                Visibility = ParseHelper.ParseEnumOrDefault<UserEventVisibility>(item.Value<string>("visibility"), UserEventVisibility.Private),
                Territory = item.Value<string>("territory"),
                PlaySessionId = item.Value<string>("playsessionid"),

                // Device parameters
                Imei = item.Value<string>("imei"),
                Mcc = item.Value<string>("mcc"),
                Mnc = item.Value<string>("mnc"),
                DeviceModel = item.Value<string>("devicemodel"),
                Manufacturer = item.Value<string>("manufacturer"),
                Connection = ParseHelper.ParseEnumOrDefault<ConnectionType>(item.Value<string>("connection"), ConnectionType.Unknown),

                // Source parameters
                SourceUri = item.Value<string>("sourceuri"),
                SourcePage = item.Value<string>("sourcepage"),
                SourceSubPage = item.Value<string>("sourcesubpage"),
                SourceControl = item.Value<string>("sourcecontrol"),
                SourceTag = item.Value<string>("sourcetag"),
                SourceIndex = item.Value<int?>("sourceindex"),
                TargetId = item.Value<string>("targetid"),

                // Navigation parameters
                NavigateUri = item.Value<string>("navigateuri"),
                NavigatePage = item.Value<string>("navigatepage"),
                NavigateSubPage = item.Value<string>("navigatesubpage"),
                ReferrerUri = item.Value<string>("referreruri"),

                // Linking parameters
                LinkId = item.Value<string>("linkid"),
                AffiliateId = item.Value<string>("affiliateid"),

                // Trigger parameters
                Initiator = ParseHelper.ParseEnumOrDefault<UserEventInitiator>(item.Value<string>("initiator"), UserEventInitiator.Unknown),
                StartContext = item.Value<string>("startcontext"),
                EventPhase = item.Value<string>("eventphase"),

                ElapsedTime = TimeSpan.FromMilliseconds(item.Value<double>("elapsedtimems")),

                // Additional Info parameters
                OSversion = item.Value<string>("osversion"),

                Score = item.Value<int?>("score"),
                UserComment = item.Value<string>("usercomment"),
                JobRef = item.Value<string>("jobref"),
                RunRef = item.Value<string>("runref"),
                Email = item.Value<string>("email"),
                Activity = ParseHelper.ParseEnumOrDefault<UserEventActivity>(item.Value<string>("activity"), UserEventActivity.None),
                TimingContext = item.Value<string>("timingcontext"),
                AdType = item.Value<string>("adtype"),

                AudioQuality = ParseHelper.ParseNullableEnumOrDefault<SoundQuality>(item.Value<string>("audioquality")),

                PlayType = ParseHelper.ParseEnumOrDefault<UserEventPlayType>(item.Value<string>("clientplaytype"), UserEventPlayType.Unspecified),
                PlaylistId = item.Value<string>("playlistid"),
                SubscriptionId = item.Value<string>("subscriptionid"),
                AppStoreName = item.Value<string>("appstorename"),
                IsPreload = item.Value<bool>("ispreload"),
                Timezone = item.Value<string>("timezone"),
                SnapshotValues = item["measures"]?.ToObject<Dictionary<string, string>>(),
                Entity = item["entity"]?.ToObject<UserEventEntity>(),

                // Search parameters
                SearchTerm = item.Value<string>("searchterm"),
                FromSuggestion = item.Value<bool?>("fromsuggestion")
            };

            // Comes back as "k1:v1 k2:v2 k3:v3"
            string variants = item.Value<string>("variants");

            if (variants != null)
            {
                // "a:1 b:2" gives {"a":"1","b":"2"}.
                string[] pairs = variants.Split(' ');
                userEvent.Variants = new Dictionary<string, string>();

                // The possibility of malformed responses relies on us only splitting on words that are metadata, 
                // in the case that one of our strings has a space, we would be in trouble
                foreach (string pair in pairs)
                {
                    // Pieces with no colon or more than one colon, such as "x" or "a:b:c", are
                    // dropped. Repeated keys make Add throw.
                    string[] keyAndValue = pair.Split(':');

                    if (keyAndValue.Count() == 2)
                    {
                        userEvent.Variants.Add(keyAndValue[0], keyAndValue[1]);
                    }
                }
            }

            // Do search metadata
            JObject resultCounts = item.Value<JObject>("resultcounts");

            if (resultCounts != null)
            {
                userEvent.ResultCounts = new Dictionary<UserEventCount, int>();

                // Names that do not parse map to None. Two unrecognised names therefore collide on
                // None and make Add throw.
                foreach (JProperty property in resultCounts.Children())
                {
                    userEvent.ResultCounts.Add(ParseHelper.ParseEnumOrDefault<UserEventCount>(property.Name, UserEventCount.None), property.Value.Value<int>());
                }
            }

            return userEvent;
        }

        /// <summary>
        /// Skips both null and empty strings, so an empty value is never sent.
        /// </summary>
        private static void AddIfNotNull(JObject json, string key, string value)
        {
            if (!string.IsNullOrEmpty(value)) json.Add(key, value);
        }

        /// <summary>
        /// Same as above, but truncates to maxLength characters. A value exactly maxLength long is
        /// kept whole.
        /// </summary>
        private static void AddIfNotNull(JObject json, string key, string value, int maxLength)
        {
            if (!string.IsNullOrEmpty(value)) json.Add(key, value.Length <= maxLength ? value : value.Substring(0, maxLength));
        }

        /// <summary>
        /// This is the UserEvent unique ID assigned by the Recommendation Engine.
        /// </summary>
        /// <remarks>
        /// An Id isn't required under normal usage, although this functionality remains here in case of need.
        /// If supplied, this indicates that the event is an update to a previous event.
        /// This ID will be set to the Id of a previously-sent UserEvent if included in the response from a sending operation.
        /// This value can be used to link an event to a Recommendation/Purchase.
        /// </remarks>
        public string Id { get; private set; }

        /// <summary>
        /// The ID of the user.
        /// </summary>
        /// <remarks>
        /// This will be set automatically by the backend based on the authentication tokens 
        /// passed in the Authorization header and does not need to be included in the event payload 
        /// if you set the appropriate authentication header(s).
        /// </remarks>
        public string UserId { get; private set; }

        /// <summary>
        /// The session number for the current user.
        /// </summary>
        /// <remarks>Useful for determining typical usage patterns.</remarks>
        public string SessionId { get; set; }

        /// <summary>
        /// Unique hardware device ID.
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// Advertising ID configured by the user in their seetings or blank if the Advertising ID has been disabled.
        /// </summary>
        /// <remarks>Upper-cased and hyphenated.</remarks>
        public string AdId { get; set; }

        /// <summary>
        /// Whether this event should be visible for Recommendation Engine purposes <see cref="GarvaTo.Types.UserEventVisibility"/>
        /// </summary>
        public UserEventVisibility Visibility { get; set; }

        /// <summary>
        /// The user's 2-character ISO 3166 country code (previously known as their territory) of their current location.
        /// </summary>
        /// <remarks>If a user is travelling and changes their territory, the new territory must be supplied in the UserEvent payload.</remarks>
        public string Territory { get; set; }

        /// <summary>
        /// The play session id for this event.
        /// </summary>
        /// <remarks>
        /// Should be set to the server generated id returned from the play command. 
        /// If this event is not part of a playback session, this value should be set to null. 
        /// </remarks>
        public string PlaySessionId { get; set; }

        /// <summary>
        /// The client play type of this event.
        /// </summary>
        public UserEventPlayType PlayType { get; set; }

        /// <summary>
        /// The id of the playlist this event relates to.
        /// </summary>
        public string PlaylistId { get; set; }

        #region Device

        /// <summary>
        /// The IMEI of the user's device.
        /// </summary>
        public string Imei { get; set; }

        /// <summary>
        /// The MCC of the user's device.
        /// </summary>
        public string Mcc { get; set; }

        /// <summary>
        /// The MNC of the user's device.
        /// </summary>
        public string Mnc { get; set; }

        /// <summary>
        /// Model information of the user's device.
        /// </summary>
        public string DeviceModel { get; set; }

        /// <summary>
        /// Manufacturer of the user's device.
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// The user's current connection type <see cref="GarvaTo.Types.ConnectionType"/>
        /// </summary>
        public ConnectionType Connection { get; set; }

        #endregion

        #region Source Info

        /// <summary>
        /// The current page, control or item, e.g. bitmap.uri, v1/music/albums
        /// </summary>
        /// <remarks>Used to uniquely identify the source of an event. If the event originates from a control then the internal control link id can be used.</remarks>
        public string SourceUri { get; set; }

        /// <summary>
        /// The current page on which an event has occurred.
        /// </summary>
        public string SourcePage { get; set; }

        /// <summary>
        /// A sub-page of the current page, e.g. pivot, panorama, tab etc.
        /// </summary>
        public string SourceSubPage { get; set; }

        /// <summary>
        /// The control the user interacted with.
        /// </summary>
        public string SourceControl { get; set; }

        /// <summary>
        /// The item's position within a list, ListIndex. (1-based).
        /// </summary>
        public int? SourceIndex { get; set; }

        /// <summary>
        /// Secondary source index to create an intermediate tag, such as the top 'n'. Level is the index.
        /// </summary>
        public string SourceTag { get; set; }
        #endregion

        #region Navigation Info

        /// <summary>
        /// The uri to which the user is navigating (e.g. in the case of a navigate event). This MUST NOT contain any query string content.
        /// </summary>
        public string NavigateUri { get; set; }

        /// <summary>
        /// The navigate page name (e.g. if a user opens the search page, navigatepage should be "Search", or when loading an artist, "Artist").
        /// </summary>
        public string NavigatePage { get; set; }

        /// <summary>
        /// The navigate sub page (e.g. loading a full-screen image 'overlay' on the artist page, navigatepage = "Artist" and navigatesubpage ="Image").
        /// </summary>
        public string NavigateSubPage { get; set; }

        /// <summary>
        /// The id of the product/music item the user is being taken to, e.g. buy, share, recommend.
        /// </summary>
        public string TargetId { get; set; }

        /// <summary>
        /// The referrer Uri for a web session.
        /// </summary>
        public string ReferrerUri { get; set; }

        #endregion

        #region Link/Additional Info

        /// <summary>
        /// Content/campaign partner/inventory partner's unique id.
        /// </summary>
        /// <remarks>This would be expected to be used within deep links.</remarks>
        public string LinkId { get; set; }

        /// <summary>
        /// Other important data such as a user ID or affiliate ID.
        /// </summary>
        /// <remarks>For example the user ID in social sites.</remarks>
        public string AffiliateId { get; set; }

        #endregion

        #region Trigger

        /// <summary>
        /// An event type descriptor <see cref="GarvaTo.Types.UserEventInitiator"/>
        /// </summary>
        public UserEventInitiator Initiator { get; set; }

        /// <summary>
        /// Used when the initiator of an event is a deep link, e.g. Live Tile identifier.
        /// </summary>
        public string StartContext { get; set; }

        /// <summary>
        /// The phase context of the event, e.g. Start, End or Complete, used to describe long running (Process) events
        /// </summary>
        public string EventPhase { get; set; }

        #endregion

        /// <summary>
        /// The priority of this event.
        /// </summary>
        public EventPriority Priority { get; set; }

        /// <summary>
        /// A collection of additional snapshot values from clients.
        /// </summary>
        public Dictionary<string, string> SnapshotValues { get; set; }

        /// <summary>
        /// The amount of time in milliseconds that the event took to planned process on the client
        /// </summary>
        public TimeSpan ElapsedTime { get; set; }

        /// <summary>
        /// Summary of the device OS version such as iOS-4.1, Android-2.1, winphone-7
        /// </summary>
        public string OSversion { get; set; }

        /// <summary>
        /// Client event ranking between 1-5, scoring system TBC.
        /// </summary>
        public int? Score { get; set; }

        /// <summary>
        /// Plain text feedback associated with the event .
        /// </summary>
        public string UserComment { get; set; }

        /// <summary>
        /// The user's email address.
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// How this particular interaction was distributed <see cref="GarvaTo.Types.UserEventActivity"/>.
        /// </summary>
        public UserEventActivity Activity { get; set; }

        /// <summary>
        /// Client event time description, displayed to users in the event feed, should be less than 70 characters.
        /// </summary>
        public string TimingContext { get; set; }

        /// <summary>
        /// The id of the advertisement.
        /// </summary>
        public string AdType { get; set; }

        /// <summary>
        /// Identifier of a product/music item affected by the event provided <see cref="GarvaTo.Types.UserEventEntity"/>.
        /// This is included in <see cref="Mix"/> and <see cref="Product"/> for those specific entities.
        /// </summary>
        public UserEventEntity Entity { get; set; }

        /// <summary>
        /// A/B Testing support, key-value pairs.
        /// </summary>
        public Dictionary<string, string> Variants { get; set; }

        /// <summary>
        /// Used to qualify streaming events that have specified a sound quality <see cref="GarvaTo.Private.Commands.SoundQuality"/>.
        /// </summary>
        public SoundQuality? AudioQuality { get; set; }

        /// <summary>
        /// Specifies the subscription id on the client.
        /// </summary>
        public string SubscriptionId { get; set; }

        /// <summary>
        /// The name of the store in which the client was running
        /// </summary>
        public string AppStoreName { get; set; }

        /// <summary>
        /// Indicates if an application was preloaded on the phone.
        /// </summary>
        public bool IsPreload { get; set; }

        /// <summary>
        /// The offset from UTC for the local time at which the event occurred, recorded in the format +hh:mm or -hh:mm depending on the direction of 
        /// the timezone offset from UTC. For example: "-05:00".
        /// </summary>
        public string Timezone { get; set; }

        /// <summary>
        /// Groups events in a job.
        /// </summary>
        public string JobRef { get; set; }

        /// <summary>
        /// Groups events in a particular run of a job.
        /// </summary>
        public string RunRef { get; set; }

        /// <summary>
        /// Search result counts per result type <see cref="GarvaTo.Private.Types.UserEventCount"/>
        /// </summary>
        public Dictionary<UserEventCount, int> ResultCounts { get; set; }

        #region Search

        /// <summary>
        /// The actual search term entered by the user
        /// </summary>
        public string SearchTerm { get; set; }

        /// <summary>
        /// Indicates if a user clicked through on a 'did you mean'  - typeahead suggestion?
        /// </summary>
        public bool? FromSuggestion { get; set; }

        /// <summary>
        /// Applies 'Search' schema data to the current UserEvent
        /// </summary>
        /// <param name="json">Current JToken</param>
        private void ApplySearchSchema(JObject json)
        {
            // Keys match those read in FromJTokenPrivate, so a round trip keeps the search data.
            if (!string.IsNullOrEmpty(this.SearchTerm))
                json.Add("searchterm", this.SearchTerm);

            if (this.FromSuggestion.HasValue)
                json.Add("fromsuggestion", this.FromSuggestion);

            if (this.ResultCounts != null)
            {
                JObject resultCounts = new JObject();
                foreach (KeyValuePair<UserEventCount, int> kvp in ResultCounts)
                {
                    // Keys are the enum names as written, not lower-cased. They parse back through
                    // ParseEnumOrDefault.
                    resultCounts.Add(kvp.Key.ToString(), kvp.Value);
                }

                json.Add("resultcounts", resultCounts);
            }
        }

        #endregion
    }
}
