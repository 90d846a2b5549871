/*
 * Reads free-trial details from a JSON token, converting the "membership" duration text into a
 * whole number of days through ParseTimespan.
 */
using GarvaTo.Commands;
using GarvaTo.Internal;
using Newtonsoft.Json.Linq;
using System;

namespace GarvaTo.Private.Types.Account
{
    public class FreeTrial
    {
        public bool Available { get; set; }
        public int Membership { get; set; }
        public string DurationIso { get; set; }
        public bool CanAcquire { get; set; }

        public static FreeTrial FromJToken(JToken jtoken, IMusicClientSettings settings = null)
        {

            FreeTrial freeTrial = new FreeTrial();

            // A null token still returns an instance with every property at its default.
            if (jtoken != null)
            {
                string membershipValue = jtoken.Value<string>("membership");
                if (membershipValue != null)
                {
                    // Available is true only for a nonzero day count; text that fails to parse
                    // gives 0, yet DurationIso still keeps the raw text.
                    freeTrial.Membership = ParseTimespan(membershipValue);
                    freeTrial.Available = (freeTrial.Membership != 0);
                    freeTrial.DurationIso = membershipValue;
                }
                freeTrial.CanAcquire = jtoken.Value<bool>("canacquire");
            }
            return freeTrial;
        }

        public static int ParseTimespan(string timeSpanAsString)
        {
            int days = 0;
            if (!string.IsNullOrEmpty(timeSpanAsString))
            {
                // Any exception is swallowed, leaving 0.
                try
                {
                    DateTime now = DateTime.UtcNow;
                    // The span is rounded up to whole days: 1.2 days gives 2.
                    days = (int)Math.Ceiling((now.Add(timeSpanAsString) - now).TotalDays);
                }
                catch
                { }
            }
            return days;
        }
    }
}
