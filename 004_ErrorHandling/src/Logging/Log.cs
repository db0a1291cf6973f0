using System.Diagnostics;

namespace LordaLia.Logging
{
    /// <summary>
    /// Writes log records of the given severity to the configured trace listeners.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Logs the information message.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void Info(string message)
        {
            Trace.TraceInformation(message);
        }

        /// <summary>
        /// Logs the warning message.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void Warning(string message)
        {
            Trace.TraceWarning(message);
        }

        /// <summary>
        /// Logs the error message.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void Error(string message)
        {
            Trace.TraceError(message);
        }
    }
}
