/*
 * Starts the agent app as its own dotnet process on the chosen port and waits until its standard
 * error reports that the host started. It then calls one method over a WebSocket and sends
 * shutdown. The test fails unless the process exits within ten seconds, and the finally block
 * kills any agent still running.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Dratavo.Tests
{
    public class AgentTests
    {
        [Fact]
        public async Task TheAppRunsThePluginHostUntilItsShutdownMethod()
        {
            var port = WebSocketTestClient.FreePort();
            var start = new ProcessStartInfo("dotnet") { RedirectStandardError = true, RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "DratavoAgent.dll"));
            start.ArgumentList.Add("--port");
            start.ArgumentList.Add(port.ToString());

            using var agent = Process.Start(start);
            var hostStarted = new TaskCompletionSource<bool>();
            agent.ErrorDataReceived += (sender, e) =>
            {
                if (e.Data?.Contains("host started") == true)
                {
                    hostStarted.TrySetResult(true);
                }
            };
            agent.BeginErrorReadLine();
            agent.BeginOutputReadLine();
            try
            {
                // WhenAny returns whichever task ends first, so this fails if "host started" is
                // not seen within 30 seconds.
                Assert.Same(hostStarted.Task, await Task.WhenAny(hostStarted.Task, Task.Delay(TimeSpan.FromSeconds(30))));

                using var client = await WebSocketTestClient.Connect(port);
                // The stub core answers getInstalledAddons with its own arguments, so the result's
                // gameId must be the "wow" sent in args.
                var reply = await client.Call("{\"type\":\"method\",\"name\":\"getInstalledAddons\",\"id\":3,\"args\":[\"wow\"]}");
                Assert.Equal("wow", (string)reply["result"]["gameId"]);

                await client.Send("{\"type\":\"method\",\"name\":\"shutdown\",\"id\":4}");
                using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10));
                await agent.WaitForExitAsync(timeout.Token);
            }
            finally
            {
                if (!agent.HasExited)
                {
                    agent.Kill();
                }
            }
        }
    }
}
