/*
 * Shifts a DateTime by an ISO 8601 style duration string such as "P1Y2M10DT2H30M". The string is
 * matched with a regex and applied one unit at a time.
 */
using System;
using System.Text.RegularExpressions;

namespace GarvaTo.Private.Types.Account
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Groups 3, 5, 7, 10, 12 and 14 capture the year, month, day, hour, minute and
        /// whole-second digits, with one to four digits each.
        /// </summary>
        static readonly Regex DurationPattern =
            new Regex(@"(-?)P((\d{1,4})Y)?((\d{1,4})M)?((\d{1,4})D)?(T((\d{1,4})H)?((\d{1,4})M)?((\d{1,4})(\.\d{1,3})?S)?)?", RegexOptions.CultureInvariant);

        public static DateTime Add(this DateTime originalTime, string value)
        {
            // A leading '-' makes every component negative, so "-PT30M" subtracts 30 minutes.
            var positiveDuration = value[0] != '-';
            var findings = DurationPattern.Matches(value);
            var match = findings[0];

            Func<int, int> mapper = x =>
            {
                if (match.Groups.Count < x)
                    return 0;
                if (string.IsNullOrEmpty(match.Groups[x].ToString()))
                    return 0;

                int m = int.Parse(match.Groups[x].ToString());
                if (!positiveDuration)
                    return m*-1;

                return m;
            };

            // Units are added largest first, and AddMonths clamps to the month end. In a non-leap
            // year, Jan 31 plus "P1M1D" gives Feb 28 and then Mar 1.
            originalTime = originalTime.AddYears(mapper(3));
            originalTime = originalTime.AddMonths(mapper(5));
            originalTime = originalTime.AddDays(mapper(7));
            originalTime = originalTime.AddHours(mapper(10));
            originalTime = originalTime.AddMinutes(mapper(12));
            originalTime = originalTime.AddSeconds(mapper(14));

            return originalTime;
        }
    }
}
