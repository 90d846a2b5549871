namespace GarvaTo.Private.Types.Lyrics
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// One timed lyric line. LineIndex is its position after sorting by time.
    /// </summary>
    [DebuggerDisplay("{LineIndex}. {Value} @ {TimeStamp}")]
    public sealed class LyricLine
    {
        #region Constructors and Destructors

        /// <summary>
        /// Value may be null. A timestamp is not checked, so negative values pass.
        /// </summary>
        public LyricLine(string value, long timeStamp, int lineIndex)
        {
            if (lineIndex < 0)
            {
                throw new ArgumentOutOfRangeException(
                    "lineIndex",
                    "The lineIndex should be greater than or equal to zero.");
            }

            this.Value = value;
            this.LineIndex = lineIndex;
            this.TimeStamp = timeStamp;
        }

        /// <summary>
        /// Leaves all properties at their defaults, with LineIndex 0.
        /// </summary>
        public LyricLine()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the line of lyrics.
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// Gets the time (in milliseconds) at which this lyric line should be displayed.
        /// </summary>
        public long TimeStamp { get; private set; }

        public int LineIndex { get; private set; }
        #endregion
    }
}
