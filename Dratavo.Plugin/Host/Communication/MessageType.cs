/*
 * Kind of an incoming WebSocket frame, classified before it is handed to IMessageHandler.
 */
namespace Dratavo.Plugin.Host.Communication {
    public enum MessageType {
        Text = 0,
        Ping = 1,
        Binary = 2,
        Unknown = 3
    }
}
