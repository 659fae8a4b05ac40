/*
 * Holds the host's optional command-line settings, an owner process id and a port range, each null
 * when not given.
 */
using CommandLine;

namespace Dratavo.Plugin.Host
{
    public sealed class CommandLineOptions
    {
        CommandLineOptions()
        {
        }

        public static CommandLineOptions Create(string[] args)
        {
            var retVal = new CommandLineOptions();
            try
            {
                // Parse errors are swallowed, so Create always returns an instance, possibly with
                // every option left null.
                Parser.Default.ParseArguments(() => retVal, args);
            }
            catch
            {
            }
            return retVal;
        }

        [Option("pid", Required = false, HelpText = "Owner process id")]
        public int? ProcessId { get; set; }

        [Option("port", Required = false, HelpText = "Server port")]
        public int? Port { get; set; }

        [Option("to-port", Required = false, HelpText = "Server port")]
        public int? ToPort { get; set; }
    }
}
