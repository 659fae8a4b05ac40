using System;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Dratavo.Tests
{
    // A desktop client's side of the plugin host's WebSocket on 127.0.0.1.
    internal sealed class WebSocketTestClient : IDisposable
    {
        private readonly ClientWebSocket _socket = new ClientWebSocket();

        /// <summary>
        /// Binding to port 0 lets the OS pick a free port; the listener is released at once so the
        /// host can bind that port.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // connects once the host listens, within 30 seconds
        public static async Task<WebSocketTestClient> Connect(int port)
        {
            // Each attempt uses a new ClientWebSocket because one that failed to connect cannot
            // connect again. 300 attempts with a 100 ms delay give about 30 seconds, after which
            // the WebSocketException reaches the caller.
            for (var attempt = 0; ; attempt++)
            {
                var client = new WebSocketTestClient();
                try
                {
                    await client._socket.ConnectAsync(new Uri($"ws://127.0.0.1:{port}/DratavoForge"), CancellationToken.None);
                    return client;
                }
                catch (WebSocketException) when (attempt < 300)
                {
                    client.Dispose();
                    await Task.Delay(100);
                }
            }
        }

        public Task Send(string text)
        {
            return _socket.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None);
        }

        public async Task<JObject> Receive()
        {
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10));
            var buffer = new byte[65536];
            // A single receive call is parsed as the whole message, so a reply must arrive in one
            // frame of at most 65536 bytes. The 10-second token cancels the receive if nothing
            // arrives.
            var result = await _socket.ReceiveAsync(buffer, timeout.Token);
            return JObject.Parse(Encoding.UTF8.GetString(buffer, 0, result.Count));
        }

        /// <summary>
        /// This returns whatever message arrives next, so it fits only exchanges where the callback
        /// is the first message the host sends.
        /// </summary>
        public async Task<JObject> Call(string message)
        {
            await Send(message);
            return await Receive();
        }

        public void Dispose()
        {
            _socket.Dispose();
        }
    }
}
