/*
 * Flags enum of content kinds where Unknown is 0, and Artist | Track gives 9.
 */
using System;

namespace GarvaTo.Types
{
    [Flags]
    public enum Category
    {
        Unknown = 0x0000,
        Artist = 0x0001,
        Album = 0x0002,
        Single = 0x0004,
        Track = 0x0008,
        RadioStation = 0x0010
    }
}
