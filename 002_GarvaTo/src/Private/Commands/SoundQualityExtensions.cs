/*
 * Turns SoundQuality values into the strings the service expects. ToServiceString maps a single
 * value to its name and throws for anything else, while ToServiceQueryString treats the value as a
 * set of flags and emits one "quality" pair per flag that is set. ToServiceProfiles reduces those
 * pairs to their bare strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace GarvaTo.Private.Commands
{
    /// <summary>
    /// Helper utilities for sound quality
    /// </summary>
    public static class SoundQualityExtensions
    {
        /// <summary>
        /// Convert SoundQualoty to the serivce string value
        /// </summary>
        public static string ToServiceString( this SoundQuality soundQuality )
        {
            // Only the four exact values match; a combination of flags or any other value throws
            // ArgumentOutOfRangeException.
            switch( soundQuality )
            {
                case SoundQuality.Low:
                    return "low";
                case SoundQuality.Mid:
                    return "mid";
                case SoundQuality.High:
                    return "high";
                case SoundQuality.Clip:
                    return "clip";
                default:
                    throw new ArgumentOutOfRangeException("soundQuality");
            }
        }

        internal static KeyValuePair<string,string>[] ToServiceQueryString ( this SoundQuality soundQuality )
        {
            var result = new List<KeyValuePair<string,string>> ();
            // Flags are tested in the fixed order low, mid, high, clip, so output keeps that
            // order; for example Low combined with High yields two pairs, low then high.
            if (soundQuality.HasFlag (SoundQuality.Low))
                result.Add (new KeyValuePair<string, string> ("quality", "low"));

            if (soundQuality.HasFlag (SoundQuality.Mid))
                result.Add (new KeyValuePair<string, string> ("quality", "mid"));

            if (soundQuality.HasFlag (SoundQuality.High))
                result.Add (new KeyValuePair<string, string> ("quality", "high"));

            if (soundQuality.HasFlag (SoundQuality.Clip))
                result.Add (new KeyValuePair<string, string> ("quality", "clip"));

            return result.ToArray ();
        }

        internal static string[] ToServiceProfiles ( this SoundQuality soundQuality )
        {
            // Keeps only the values, so Low combined with Clip gives ["low", "clip"].
            return SoundQualityExtensions.ToServiceQueryString (soundQuality).Select (x => x.Value).ToArray ();
        }
    }
}
