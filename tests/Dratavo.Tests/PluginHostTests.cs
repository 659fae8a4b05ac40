/*
 * Runs ApiPluginHost.Start on its own thread with command-line arguments and talks to it over
 * WebSocketTestClient. Most tests connect, exchange JSON messages and end with a "shutdown" method
 * call. Replies are checked as callbacks that carry the request's id, with failures reported in
 * the result's success and message fields. One test also checks the other ways Start returns:
 * client disconnect and the end of the process given by --pid.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Dratavo.Plugin.Host;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dratavo.Tests
{
    public class PluginHostTests
    {
        // runs the host as Program.Main does, on a thread of its own; the task ends when Start returns
        private static Task<bool> StartHost(params string[] args)
        {
            // LongRunning gives the blocking Start call a dedicated thread rather than tying up a
            // pool thread for the whole test.
            return Task.Factory.StartNew(() => new ApiPluginHost().Start(args), TaskCreationOptions.LongRunning);
        }

        private static async Task<bool> Ends(Task host, int seconds)
        {
            // Reports whether the host task finished within the time limit rather than throwing,
            // so tests can assert both that it ended and that it is still running.
            return await Task.WhenAny(host, Task.Delay(TimeSpan.FromSeconds(seconds))) == host;
        }

        private static async Task<(Task<bool> host, WebSocketTestClient client)> StartAndConnect()
        {
            var port = WebSocketTestClient.FreePort();
            var host = StartHost("--port", port.ToString());
            return (host, await WebSocketTestClient.Connect(port));
        }

        private static async Task Shutdown(Task<bool> host, WebSocketTestClient client)
        {
            // Id 0 is used for shutdown; no reply is read, only the end of Start within 10 seconds
            // is checked.
            await client.Send("{\"type\":\"method\",\"name\":\"shutdown\",\"id\":0}");
            Assert.True(await Ends(host, 10));
            client.Dispose();
        }

        [Fact]
        public async Task ListensOnTheNextFreePortUpToToPortWhenPortIsTaken()
        {
            // Holding a loopback port forces the host to skip it; with --port P and --to-port P+1,
            // the only port left is P+1, which is where the client connects.
            var taken = new TcpListener(IPAddress.Loopback, 0);
            taken.Start();
            try
            {
                var port = ((IPEndPoint)taken.LocalEndpoint).Port;
                var host = StartHost("--port", port.ToString(), "--to-port", (port + 1).ToString());
                var client = await WebSocketTestClient.Connect(port + 1);
                await Shutdown(host, client);
            }
            finally
            {
                taken.Stop();
            }
        }

        [Fact]
        public async Task MethodMessagesGetTheCoresAnswerInTheirCallback()
        {
            var (host, client) = await StartAndConnect();

            // The addon id is sent as the string "42" and comes back as the number 42, and the
            // callback repeats the method name and id 7.
            var reply = await client.Call("{\"type\":\"method\",\"name\":\"installAddon\",\"id\":7,\"args\":[\"wow\",\"42\",3]}");
            Assert.True(JToken.DeepEquals(JObject.Parse(
                "{\"type\":\"callback\",\"id\":7,\"name\":\"installAddon\",\"result\":{\"gameId\":\"wow\",\"addonId\":42,\"fileId\":3}}"), reply));

            reply = await client.Call("{\"type\":\"method\",\"name\":\"syncGetComputerName\",\"id\":8}");
            Assert.Equal(8, (int)reply["id"]);
            Assert.Equal(new JObject(), reply["result"]);

            reply = await client.Call("{\"type\":\"method\",\"name\":\"updateGameInstanceProperties\",\"id\":9,\"args\":[\"g1\",{\"autoUpdate\":true}]}");
            Assert.Equal("g1", (string)reply["result"]["gameInstanceId"]);
            Assert.True((bool)reply["result"]["properties"]["autoUpdate"]);

            await Shutdown(host, client);
        }

        [Fact]
        public async Task FaultyMessagesGetAFailedCallbackForTheirId()
        {
            var (host, client) = await StartAndConnect();

            var unknown = await client.Call("{\"type\":\"method\",\"name\":\"noSuchMethod\",\"id\":1,\"args\":[]}");
            var missingArguments = await client.Call("{\"type\":\"method\",\"name\":\"uninstallAddon\",\"id\":2,\"args\":[\"wow\"]}");
            // A message with no type and a non-list args still gets a callback for id 3, and its
            // message begins with "parse error:".
            var invalid = await client.Call("{\"id\":3,\"args\":\"not a list\"}");

            var id = 1;
            foreach (var reply in new[] { unknown, missingArguments, invalid })
            {
                Assert.Equal("callback", (string)reply["type"]);
                // The replies are checked in request order, so the ids must come back as 1, 2, 3.
                Assert.Equal(id++, (int)reply["id"]);
                Assert.False((bool)reply["result"]["success"]);
            }
            Assert.StartsWith("parse error:", (string)invalid["result"]["message"]);

            await Shutdown(host, client);
        }

        [Fact]
        public async Task TheCoresEventsReachTheClient()
        {
            var (host, client) = await StartAndConnect();

            await client.Send("{\"type\":\"method\",\"name\":\"addGameFromPath\",\"id\":4,\"args\":[\"/games/wow\"]}");
            // addGameFromPath produces a callback and an event whose order is not fixed, so both
            // are read and the event is chosen by its type.
            var first = await client.Receive();
            var second = await client.Receive();
            var gameEvent = (string)first["type"] == "event" ? first : second;

            Assert.Equal("gameInstancesChanged", (string)gameEvent["name"]);
            Assert.Equal("/games/wow", (string)gameEvent["data"]["path"]);

            await Shutdown(host, client);
        }

        [Fact]
        public async Task StartReturnsOnShutdownOnDisconnectAndWhenTheOwnerProcessEnds()
        {
            var (host, client) = await StartAndConnect();
            await Shutdown(host, client);
            // Awaiting the task again yields Start's return value, which is true after a shutdown.
            Assert.True(await host);

            (host, client) = await StartAndConnect();
            client.Dispose();
            Assert.True(await Ends(host, 10));

            using var owner = Process.Start("sleep", "60");
            var port = WebSocketTestClient.FreePort();
            host = StartHost("--pid", owner.Id.ToString(), "--port", port.ToString());
            // The client stays connected, so a disconnect cannot be what ends the host. It must
            // keep running for 2 seconds while the owner lives and stop within 10 seconds after
            // the sleep process is killed.
            using (await WebSocketTestClient.Connect(port))
            {
                Assert.False(await Ends(host, 2));
                owner.Kill();
                Assert.True(await Ends(host, 10));
            }
        }
    }
}
