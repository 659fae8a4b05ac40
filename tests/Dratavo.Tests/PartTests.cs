/*
 * Starts a private Xvfb X server, runs the built Part.exe under Mono on that server, and drives
 * its window with xdotool. The test learns the display number from Xvfb's stdout and finds the
 * first visible window with a name. It focuses that window and presses Return, then expects the
 * program to exit with code 0. The finally block kills any process that is still running, so no
 * Mono process or X server outlives the test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Dratavo.Tests
{
    // Runs the Windows Forms part under Mono on an Xvfb display of its own.
    public class PartTests
    {
        /// <summary>
        /// Climbs from the test output directory until it reaches the one that holds Dratavo.sln.
        /// It takes the build configuration from the name of the output directory's parent, so a
        /// Debug test build looks for the Debug build of Part.
        /// </summary>
        private static string PartExe()
        {
            var output = new DirectoryInfo(AppContext.BaseDirectory);
            var configuration = output.Parent.Name;
            var root = output;
            while (!File.Exists(Path.Combine(root.FullName, "Dratavo.sln")))
            {
                root = root.Parent;
            }
            return Path.Combine(root.FullName, "Part", "bin", configuration, "net48", "Part.exe");
        }

        private static Process Start(string program, string display, params string[] args)
        {
            var start = new ProcessStartInfo(program, args) { RedirectStandardOutput = true };
            start.Environment["DISPLAY"] = display;
            return Process.Start(start);
        }

        /// <summary>
        /// WaitForExitAsync throws OperationCanceledException when the timeout elapses, which fails
        /// the test instead of letting it hang.
        /// </summary>
        private static async Task Ends(Process process, int seconds)
        {
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(seconds));
            await process.WaitForExitAsync(timeout.Token);
        }

        [Fact]
        public async Task ItShowsItsMessageUntilOkIsPressed()
        {
            // Xvfb picks a free display and writes its number
            using var xvfb = Start("Xvfb", null, "-displayfd", "1", "-nolisten", "tcp");
            Process part = null;
            try
            {
                // "-displayfd 1" makes Xvfb write the display number it chose to stdout, so
                // reading that line also waits until the server is ready.
                var display = ":" + await xvfb.StandardOutput.ReadLineAsync();
                part = Start("mono", display, PartExe());

                // --sync blocks until a visible window with a name matching "." exists; only the
                // first match from the output is used.
                using var search = Start("xdotool", display, "search", "--sync", "--onlyvisible", "--name", ".");
                await Ends(search, 30);
                var window = (await search.StandardOutput.ReadToEndAsync()).Split('\n')[0];
                Assert.False(part.HasExited);

                // After the window has focus, Return triggers the message box's default button,
                // which should close the message and end the program.
                using (var focus = Start("xdotool", display, "windowfocus", "--sync", window, "key", "Return"))
                {
                    await Ends(focus, 10);
                }
                await Ends(part, 20);
                Assert.Equal(0, part.ExitCode);
            }
            finally
            {
                if (part?.HasExited == false)
                {
                    part.Kill();
                }
                part?.Dispose();
                xvfb.Kill();
            }
        }
    }
}
