/*
 * Receives each incoming WebSocket message as a string along with its classified frame kind.
 */
namespace Dratavo.Plugin.Host.Communication {
    public interface IMessageHandler {
        void OnMessage(string message, MessageType messageType);
    }
}
