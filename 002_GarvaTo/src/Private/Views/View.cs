/*
 * Base for views that are fetched by path and filled from a JSON response made of named slots.
 * FromJToken reads each slot's name and content and hands them to Populate, which skips object
 * content that carries an error field and otherwise runs the parser a subclass registered in
 * SlotParseMappings. A failure in one slot is logged with that slot's name and does not stop the
 * others. CreateQueryParams turns Exclusivity and Overrides into repeated excl and override
 * parameters.
 */
namespace GarvaTo.Private.Views
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json.Linq;
    using global::GarvaTo.Commands;
    using global::GarvaTo.Internal;
    using global::GarvaTo.Internal.Parsing;
    using global::GarvaTo.Private.Internal;

    public abstract class View
    {
        #region Properties
        /// <summary>
        /// Set by subclass constructors; the private getter keeps reads inside View, where Populate
        /// looks up parsers by slot name.
        /// </summary>
        protected Dictionary<string, Action<JToken>> SlotParseMappings { private get; set; }

        public string[] Exclusivity { get; set; }
        public string[] Overrides { get; set; }

        public DateTime? ServerUtcTime { get; internal set; }
        public string UserId { get; protected set; }

        internal abstract string ViewPath { get; }
        #endregion

        #region Constructor
        protected View()
        {
        }
        #endregion

        #region Methods

        public virtual View FromJToken(JToken content, IMusicClientSettings settings = null)
        {
            var slots = content.Value<JToken>("slots");
            if (slots != null)
            {
                foreach (var slot in slots)
                {
                    // Declared before the try so the catch can log whatever name was read, or an
                    // empty one if reading the name itself threw.
                    string slotName = string.Empty;
                    try
                    {
                        slotName = slot.Value<string>("slot");
                        var slotContent = slot.Value<JToken>("content");
                        Populate(slotName, slotContent);
                    }
                    catch (Exception e)
                    {
                        DebugLogger.Instance.WriteException(e, new KeyValuePair<string, string>("slotName", slotName));
                    }
                }
            }

            return this;
        }

        internal List<T> ParseNamedList<T>(JToken token, MusicClientCommand.JTokenConversionDelegate<T> converter, string name = "items", IMusicClientSettings settings = null)
        {
            return new NamedItemListJsonProcessor().ParseList(token, name, converter, settings);
        }

        internal virtual List<KeyValuePair<string, string>> CreateQueryParams()
        {
            var queryParams = new List<KeyValuePair<string, string>>();

            // Add exclusivity params
            if (this.Exclusivity != null)
            {
                foreach (var value in this.Exclusivity)
                {
                    // Each value becomes its own pair; for example Exclusivity {"a","b"} gives
                    // excl=a and excl=b.
                    queryParams.AddIfNotNull("excl", value);
                }
            }

            // Add overrides params
            if (this.Overrides != null)
            {
                foreach (var value in this.Overrides)
                {
                    queryParams.AddIfNotNull("override", value);
                }
            }

            return queryParams;
        }

        #endregion

        private void Populate(string name, JToken slotContent)
        {
            string error = null;
            // Only object content can carry an error field; arrays and plain values go straight to
            // the parser.
            if (slotContent is JObject)
            {
                error = slotContent.Value<string>("error");
                if (error != null)
                {
                    DebugLogger.Instance.WriteLog(
                        "{0} slot {1} contains error: {2}",
                        this.GetType().Name,
                        name,
                        error);
                    return;
                }
            }

            // Slot names with no registered parser, and views that set no mappings, are skipped
            // without any log entry.
            if (SlotParseMappings != null && SlotParseMappings.ContainsKey(name))
            {
                SlotParseMappings[name](slotContent);
            }
        }
    }
}
