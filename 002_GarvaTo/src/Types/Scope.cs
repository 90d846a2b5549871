/*
 * Permission flags stored in a long, using bits 0, 1 and 15 to 23 with bits 2 to 14 unassigned, so
 * ReadUserPlayHistory | PlayMix equals 65537.
 */
using System;

namespace GarvaTo.Types
{
    [Flags]
    public enum Scope : long
    {
        None = 0,
        ReadUserPlayHistory = 1 << 0,
        ReadUserSubscriptions = 1 << 1,
        UsageData = 1 << 15,
        PlayMix = 1 << 16,
        ReadUserTasteProfile = 1 << 17,
        WriteUserHistory = 1 << 18,
        WriteLocation = 1 << 19,
        WriteUserTasteProfile = 1 << 20,
        ReceiveNotifications = 1 << 21,
        DownloadUnlimitedMusic = 1 << 22,
        AnonAll = 1 << 23
    }
}
