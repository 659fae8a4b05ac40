// Replacement for websocket-sharp's server side. The one package the registry serves, WebSocketSharp-netstandard 1.0.1,
// opens every session with Delegate.BeginInvoke, which .NET 10 doesn't support, so its server drops each client here.
// Only the members the plugin host calls: the HTTP upgrade is answered here, the framing is handed to System.Net.WebSockets.

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace WebSocketSharp
{
    public class MessageEventArgs : EventArgs
    {
        readonly System.Net.WebSockets.WebSocketMessageType _type;
        readonly byte[] _rawData;

        internal MessageEventArgs(System.Net.WebSockets.WebSocketMessageType type, byte[] rawData)
        {
            _type = type;
            _rawData = rawData;
        }

        public string Data => Encoding.UTF8.GetString(_rawData);

        // pings are answered by System.Net.WebSockets and never reach the behavior
        public bool IsPing => false;

        public bool IsText => _type == System.Net.WebSockets.WebSocketMessageType.Text;

        public bool IsBinary => _type == System.Net.WebSockets.WebSocketMessageType.Binary;
    }

    /// <summary>
    /// websocket-sharp's CloseEventArgs carries the close code, the reason and whether the close
    /// was clean; this one carries nothing, so OnClose overrides can't tell how the session ended.
    /// </summary>
    public class CloseEventArgs : EventArgs
    {
    }
}

namespace WebSocketSharp.Server
{
    public abstract class WebSocketBehavior
    {
        readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1, 1);
        System.Net.WebSockets.WebSocket _socket;

        protected virtual void OnOpen()
        {
        }

        protected virtual void OnMessage(MessageEventArgs e)
        {
        }

        protected virtual void OnClose(CloseEventArgs e)
        {
        }

        protected void Send(string data)
        {
            SendText(data).GetAwaiter().GetResult();
        }

        protected void SendAsync(string data, Action<bool> completed)
        {
            SendText(data).ContinueWith(t => completed?.Invoke(t.Status == TaskStatus.RanToCompletion));
        }

        async Task SendText(string data)
        {
            await _sendLock.WaitAsync();
            try
            {
                await _socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(data)), System.Net.WebSockets.WebSocketMessageType.Text, true, CancellationToken.None);
            }
            finally
            {
                _sendLock.Release();
            }
        }

        internal async Task Run(System.Net.WebSockets.WebSocket socket)
        {
            _socket = socket;
            OnOpen();
            var buffer = new byte[8192];
            // Any exception here, including one thrown from an OnMessage override, ends the
            // session silently, after which Close and OnClose still run; websocket-sharp's
            // WebSocketBehavior reports such errors through an OnError override, which this stub
            // does not offer.
            try
            {
                while (true)
                {
                    using (var message = new MemoryStream())
                    {
                        System.Net.WebSockets.WebSocketReceiveResult result;
                        do
                        {
                            result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                            message.Write(buffer, 0, result.Count);
                        } while (!result.EndOfMessage);

                        if (result.MessageType == System.Net.WebSockets.WebSocketMessageType.Close)
                        {
                            break;
                        }
                        OnMessage(new MessageEventArgs(result.MessageType, message.ToArray()));
                    }
                }
            }
            catch (Exception)
            {
                // the connection was lost or closed by the server
            }
            Close();
            OnClose(new CloseEventArgs());
        }

        internal void Close()
        {
            try
            {
                _socket.CloseOutputAsync(System.Net.WebSockets.WebSocketCloseStatus.NormalClosure, null, CancellationToken.None).Wait(1000);
            }
            catch (Exception)
            {
                // already closed
            }
            _socket.Abort();
        }
    }

    public class WebSocketServer
    {
        const string kAcceptGuid = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";

        readonly TcpListener _listener;
        readonly Dictionary<string, Func<WebSocketBehavior>> _services = new Dictionary<string, Func<WebSocketBehavior>>();
        readonly List<WebSocketBehavior> _sessions = new List<WebSocketBehavior>();

        public WebSocketServer(string url)
        {
            var uri = new Uri(url);
            _listener = new TcpListener(IPAddress.Parse(uri.Host), uri.Port);
        }

        public void AddWebSocketService<TBehavior>(string path, Func<TBehavior> initializer) where TBehavior : WebSocketBehavior
        {
            _services[path] = () => initializer();
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(AcceptClients);
        }

        public void Stop()
        {
            _listener.Stop();
            lock (_sessions)
            {
                _sessions.ForEach(session => session.Close());
            }
        }

        async Task AcceptClients()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                _ = Task.Run(() => Serve(client));
            }
        }

        async Task Serve(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                var request = ReadRequest(stream);
                var path = request.Length > 0 ? request[0].Split(' ')[1] : null;
                var key = FindHeader(request, "Sec-WebSocket-Key");
                if (path == null || key == null || !_services.TryGetValue(path, out var create))
                {
                    Write(stream, "HTTP/1.1 400 Bad Request\r\nConnection: close\r\n\r\n");
                    return;
                }

                string accept;
                using (var sha1 = SHA1.Create())
                {
                    accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + kAcceptGuid)));
                }
                Write(stream, $"HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: {accept}\r\n\r\n");

                var session = create();
                lock (_sessions)
                {
                    _sessions.Add(session);
                }
                await session.Run(System.Net.WebSockets.WebSocket.CreateFromStream(stream, true, null, TimeSpan.FromSeconds(30)));
                lock (_sessions)
                {
                    _sessions.Remove(session);
                }
            }
        }

        // the request line and headers, read up to the empty line, so that no frame is read with them
        static string[] ReadRequest(Stream stream)
        {
            var bytes = new List<byte>();
            while (bytes.Count < 4 || bytes[bytes.Count - 4] != '\r' || bytes[bytes.Count - 3] != '\n' || bytes[bytes.Count - 2] != '\r' || bytes[bytes.Count - 1] != '\n')
            {
                var b = stream.ReadByte();
                if (b < 0)
                {
                    break;
                }
                bytes.Add((byte)b);
            }
            return Encoding.ASCII.GetString(bytes.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        static string FindHeader(string[] request, string name)
        {
            foreach (var line in request)
            {
                var colon = line.IndexOf(':');
                if (colon > 0 && string.Equals(line.Substring(0, colon).Trim(), name, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(colon + 1).Trim();
                }
            }
            return null;
        }

        static void Write(Stream stream, string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
