/*
 * Supplies the current UTC time through IClock by reading DateTime.UtcNow on each call.
 */
using System;

namespace GarvaTo.Private.Analytics
{
    public class Clock : IClock
    {
        public DateTime GetCurrentDateTimeUtc()
        {
            return DateTime.UtcNow;
        }
    }
}
