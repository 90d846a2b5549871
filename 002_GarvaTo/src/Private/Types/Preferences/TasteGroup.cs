using GarvaTo.Commands;
using GarvaTo.Internal;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Preferences
{
    /// <summary>
    /// Class that represents the taste element of the user preference response
    /// </summary>
    public class TasteGroup
    {
        private const string AutoFavouriteKey = "autofavourite";

        /// <summary>
        /// The auto favourites preference.
        /// </summary>
        public bool Autofavourite { get; set; }

        /// <summary>
        /// Returns null when the group is absent, so a missing group and Autofavourite being false
        /// read differently.
        /// </summary>
        internal static TasteGroup ParseJToken(JToken token)
        {
            TasteGroup group = null;
            if(token != null)
            {
                group = new TasteGroup();

                // Value<bool> gives false when the key is missing.
                group.Autofavourite = token.Value<bool>(AutoFavouriteKey);
            }

            return group;
        }
    }
}
