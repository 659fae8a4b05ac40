/*
 * Starts the plugin host synchronously, blocking until it exits.
 */
namespace Dratavo.Plugin.Host
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var apiHost = new ApiPluginHost();
            apiHost.Start(args);
        }
    }
}
