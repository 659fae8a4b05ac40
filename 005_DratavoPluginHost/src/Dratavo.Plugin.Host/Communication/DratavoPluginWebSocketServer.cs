using System;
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
                _dratavoWS = new DratavoWebSocket(messageHandler);
                _dratavoWS.OnDisconnected += CureClientOnDisconnected;
                return _dratavoWS;
            });
            _wssv.Start();    
        }

        public void Close() {
            try {
                _wssv?.Stop();    
            }
            catch {
                // empty
            }
        }

        public void Send(JObject message) {
            _dratavoWS?.Send(message);
        }

        public void SendAsync(JObject message, Action<bool> completed) {
            _dratavoWS?.SendAsync(message, completed);
        }

        private void CureClientOnDisconnected(object sender, EventArgs e) {
            if (_dratavoWS != null) {
                _dratavoWS.OnDisconnected -= CureClientOnDisconnected;    
            }
            OnDisconnected?.Invoke(this, e);
        }
    }
}
