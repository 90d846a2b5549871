using System;
using GarvaTo.Types;

namespace GarvaTo.Private.Types.Radio
{
    /// <summary>
    /// The interface for an item that is to be played as part of a play session.
    /// Client code can use this interface to check for ad content.
    /// </summary>
    public interface IPlaySessionItem
    {
        /// <summary>
        /// Gets a value indicating the item's playback metadata.
        /// </summary>
        object Metadata { get; }

        /// <summary>
        /// Gets a value indicating the item's source URI.
        /// </summary>
        Uri Source { get; }
    }
}
