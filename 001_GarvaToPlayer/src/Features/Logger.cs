namespace GarvaTo.Features.Utilities.Logging
{
    using System.Diagnostics;

    /// <summary>
    /// Writes the player's log lines to the debug output, tagged with the sender's type.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Writes a debug line.
        /// </summary>
        /// <param name="sender">The object that logs.</param>
        /// <param name="format">Composite format string.</param>
        /// <param name="args">Format arguments.</param>
        public static void Debug(object sender, string format, params object[] args)
        {
            Write("Debug", sender, format, args);
        }

        /// <summary>
        /// Writes an error line.
        /// </summary>
        /// <param name="sender">The object that logs.</param>
        /// <param name="format">Composite format string.</param>
        /// <param name="args">Format arguments.</param>
        public static void Error(object sender, string format, params object[] args)
        {
            Write("Error", sender, format, args);
        }

        private static void Write(string level, object sender, string format, object[] args)
        {
            System.Diagnostics.Debug.WriteLine(string.Format(format, args), level + " " + sender.GetType().Name);
        }
    }
}
