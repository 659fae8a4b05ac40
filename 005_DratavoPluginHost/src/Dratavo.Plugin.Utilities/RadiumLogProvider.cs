using System;
using System.IO;

namespace Dratavo.Plugin.Utilities {
    public static class RadiumLogProvider {

        // logs go to standard error unless a log file is given
        public static void SetupLogging(string logFilePath) {
            if (logFilePath != null) {
                Console.SetError(new StreamWriter(logFilePath, true) { AutoFlush = true });
            }
        }
    }
}
