/*
 * Holds how many skips are allowed within a period, parsed from JSON, with helpers for ordering
 * and change detection.
 */
using System;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Config
{
    public class SkipSettings : IComparable<SkipSettings>
    {
        public TimeSpan SkipPeriod { get; set; }

        public int MaxAllowed { get; set; }

        public static SkipSettings FromJToken(JToken item)
        {
            var settings = new SkipSettings();
            // A null item leaves a zero limit and a zero period.
            if (item != null)
            {
                bool unlimitedSkips = item.Value<bool>("unlimited");
                if (unlimitedSkips)
                {
                    // Unlimited skips still get a one-hour period alongside an int.MaxValue limit.
                    settings.SkipPeriod = TimeSpan.FromHours(1);
                    settings.MaxAllowed = int.MaxValue;
                }
                else
                {
                    var hours = item.Value<int>("periodinhours");
                    // Hours may exceed 23: periodinhours 24 gives a one-day TimeSpan.
                    settings.SkipPeriod = new TimeSpan(0, hours, 0, 0);
                    settings.MaxAllowed = item.Value<int>("limit");
                }
            }
            return settings;
        }

        public int CompareTo(SkipSettings other)
        {
            // Orders by MaxAllowed, then by period; for example, 6 skips per 1 hour sorts before 6
            // per 24 hours. other must not be null.
            return this.MaxAllowed == other.MaxAllowed ? this.SkipPeriod.CompareTo(other.SkipPeriod) : this.MaxAllowed.CompareTo(other.MaxAllowed);
        }

        public bool HasChangedRelativeTo(SkipSettings settings)
        {
            if (settings == null || this.MaxAllowed != settings.MaxAllowed || this.SkipPeriod != settings.SkipPeriod)
            {
                return true;
            }
            return false;
        }
    }
}
