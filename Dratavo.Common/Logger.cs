/*
 * Writes leveled, UTC-timestamped lines to standard error. Every write and the final flush take
 * one shared lock, so concurrent calls through this class never split or mix their lines.
 */
using System;

namespace Dratavo.Logging
{
    public static class Logger
    {
        static readonly object _lock = new object();

        public static void Info(string message) => Write("INFO", null, message);

        public static void Warn(string message) => Write("WARN", null, message);

        public static void Error(string message) => Write("ERROR", null, message);

        /// <summary>
        /// The exception is appended through its ToString, so its type, message and stack trace all
        /// go into the one logged line.
        /// </summary>
        public static void Error(Exception exception, string message) => Write("ERROR", null, $"{message}: {exception}");

        public static void Error(string message, object data) => Write("ERROR", null, $"{message}: {data}");

        public static void Shutdown()
        {
            lock (_lock)
            {
                Console.Error.Flush();
            }
        }

        internal static void Write(string level, string category, string message)
        {
            // Logger's own methods pass a null category and get no prefix, while LogCategory
            // passes its name, so a category of Net gives "[Net] ".
            var prefix = category == null ? string.Empty : $"[{category}] ";
            lock (_lock)
            {
                Console.Error.WriteLine($"{DateTime.UtcNow:yyyy-MM-dd HH:mm:ss.fff} {level} {prefix}{message}");
            }
        }
    }
}
