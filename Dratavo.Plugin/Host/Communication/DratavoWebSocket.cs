/*
 * Represents one client session of the plugin WebSocket server. Incoming frames are classified and
 * passed with their data to the shared IMessageHandler. Outgoing JObjects are serialized to
 * compact JSON with enums written as names. Closing raises OnDisconnected so the owning server can
 * drop this session.
 */
using System;
using Dratavo.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace Dratavo.Plugin.Host.Communication {
    internal class DratavoWebSocket : WebSocketBehavior {
        // Fields 
        
        public event EventHandler OnDisconnected;

        private string _name;
        private IMessageHandler _handler;

        /// <summary>
        /// Makes enum values serialize by member name instead of their numeric value.
        /// </summary>
        private readonly StringEnumConverter _jsonEnumStringConvertor = new StringEnumConverter();
        
        // Constructors

        public DratavoWebSocket(IMessageHandler handler) {
            _handler = handler;
        }
        
        // Property functions

        private string getName() {
            return "curseipc";
        }
        
        // WebSocketBehavior functions

        protected override void OnClose(CloseEventArgs e) {
            // Raised on every close, whatever the close code, with empty event args.
            OnDisconnected?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnMessage(MessageEventArgs e) {
            try {
                // Any exception from classification or the handler is logged here and not
                // rethrown, so it does not propagate into the WebSocket library.
                _handler.OnMessage(e.Data, GetMessageType(e));
            }
            catch (Exception exception) {
                Logger.Error(exception, "Error parsing message");
            }
        }

        /// <summary>
        /// Ping is checked before text and binary. A frame matching none of them is reported as
        /// Unknown.
        /// </summary>
        private MessageType GetMessageType(MessageEventArgs e) {
            if (e.IsPing) {
                return MessageType.Ping;
            }

            if (e.IsText) {
                return MessageType.Text;
            }
            
            if (e.IsBinary) {
                return MessageType.Binary;
            }

            return MessageType.Unknown;
        }

        protected override void OnOpen() {
            _name = getName();
            Logger.Info("web server open");
        }

        // Functions
        
        public void Send(JObject command) {
            // Formatting.None gives single-line JSON such as {"type":"event"}, with no spaces or
            // line breaks.
            string commandString = command.ToString(Formatting.None, _jsonEnumStringConvertor);
            base.Send(commandString);
        }
        
        public void SendAsync(JObject command, Action<bool> completed) {
            string commandString = command.ToString(Formatting.None, _jsonEnumStringConvertor);
            base.SendAsync(commandString, completed);
        }
    }
}
