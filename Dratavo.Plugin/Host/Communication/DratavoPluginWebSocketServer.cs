/*
 * Hosts a loopback WebSocket endpoint for the plugin and sends outgoing JSON to the client session
 * that connected most recently. Start registers a factory that builds a DratavoWebSocket for each
 * connection, subscribes to its disconnect event and records it as the send target. Send and
 * SendAsync go to that session only. OnClientDisconnected unhooks the session, clears it if it is
 * still the target, and raises OnDisconnected.
 */
using System;
using System.Threading;
using Newtonsoft.Json.Linq;
using WebSocketSharp.Server;

namespace Dratavo.Plugin.Host.Communication {
    public class DratavoPluginWebSocketServer : ISender {
        // Fields

        private WebSocketServer _wssv;
        private DratavoWebSocket _dratavoWS;

        public event EventHandler OnDisconnected;
        
        // Constructors

        public DratavoPluginWebSocketServer() {
            
        }
        
        // Functions

        public void Start(int port, IMessageHandler messageHandler) {
            _wssv = new WebSocketServer($"ws://127.0.0.1:{port}");
            _wssv.AddWebSocketService<DratavoWebSocket>("/DratavoForge", () =>
            {
                var dratavoWS = new DratavoWebSocket(messageHandler);
                dratavoWS.OnDisconnected += OnClientDisconnected;
                // Each new connection replaces the previous target, so older sessions that are
                // still open no longer receive sends.
                _dratavoWS = dratavoWS;
                return dratavoWS;
            });
            _wssv.Start();    
        }

        public void Close() {
            try {
                // Errors from stopping are swallowed, so Close does not throw during shutdown.
                _wssv?.Stop();    
            }
            catch {
                // empty
            }
        }

        /// <summary>
        /// With no connected client this does nothing, and SendAsync likewise never calls its
        /// completed callback.
        /// </summary>
        public void Send(JObject message) {
            _dratavoWS?.Send(message);
        }

        public void SendAsync(JObject message, Action<bool> completed) {
            _dratavoWS?.SendAsync(message, completed);
        }

        private void OnClientDisconnected(object sender, EventArgs e) {
            if (sender is DratavoWebSocket closing) {
                closing.OnDisconnected -= OnClientDisconnected;    
                // Clears the target only if it is still the closing session, so a newer client's
                // session is kept.
                Interlocked.CompareExchange(ref _dratavoWS, null, closing);
            }
            OnDisconnected?.Invoke(this, e);
        }
    }
}
