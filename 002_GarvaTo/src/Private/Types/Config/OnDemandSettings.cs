/*
 * Holds the on-demand track allowance read from JSON, with helpers for ordering and change
 * detection.
 */
using System;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Config
{
    public class OnDemandSettings : IComparable<OnDemandSettings>
    {
        public int MaxTracksAllowed { get; set; }

        public bool UnlimitedOnDemandAllowed { get; set; }

        public static OnDemandSettings FromJToken(JToken item)
        {
            var settings = new OnDemandSettings();
            // A null item yields zero tracks and not unlimited.
            if (item != null)
            {
                bool unlimitedPlays = item.Value<bool>("unlimited");
                if (unlimitedPlays)
                {
                    settings.UnlimitedOnDemandAllowed = true;
                    // Unlimited is stored as int.MaxValue, so it also ranks above every finite
                    // limit in CompareTo.
                    settings.MaxTracksAllowed = int.MaxValue;
                }
                else
                {
                    settings.UnlimitedOnDemandAllowed = false;
                    // A missing limit reads as 0.
                    settings.MaxTracksAllowed = item.Value<int>("limit");
                }
            }
            return settings;
        }

        /// <summary>
        /// other must not be null, because it is dereferenced. Ties on MaxTracksAllowed fall back
        /// to the flag, where false sorts before true.
        /// </summary>
        public int CompareTo(OnDemandSettings other)
        {
            // Unlimited value greater than limit
            return this.MaxTracksAllowed == other.MaxTracksAllowed ? this.UnlimitedOnDemandAllowed.CompareTo(other.UnlimitedOnDemandAllowed) : this.MaxTracksAllowed.CompareTo(other.MaxTracksAllowed);
        }

        /// <summary>
        /// A null argument counts as a change.
        /// </summary>
        public bool HasChangedRelativeTo(OnDemandSettings settings)
        {
            if (settings == null || this.MaxTracksAllowed != settings.MaxTracksAllowed || this.UnlimitedOnDemandAllowed != settings.UnlimitedOnDemandAllowed)
            {
                return true;
            }
            return false;
        }
    }
}
