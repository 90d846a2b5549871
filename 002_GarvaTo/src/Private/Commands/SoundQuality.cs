/*
 * Flags enum where each quality has its own bit, so Low | High equals 3.
 */
using System;

namespace GarvaTo.Private.Commands
{
    [Flags]
    public enum SoundQuality
    {
        Low = 0x00000001,
        High = 0x00000002,
        Clip = 0x00000004,
        Mid = 0x00000008
    }
}
