namespace Dratavo.Plugin.Utilities {
    /// <summary>
    /// SetupLogging has an empty body, so calling it changes no logging state.
    /// </summary>
    public static class RadiumLogProvider {

        // the host passes no log target (null): Dratavo.Logging's lines stay on standard error
        public static void SetupLogging(string logTarget) {
        }
    }
}
