/*
 * Connects an APIAdpater to a message sender in both directions. On construction it uses
 * reflection to subscribe to every public event of the API, and it pushes each raise to the sender
 * as a serialized EventMessage. Incoming text messages go to an ApiMethodInvoker on the thread
 * pool. The invoker dispatches them to API methods and sends the results back through the same
 * sender.
 */
using Dratavo.Logging;
using Dratavo.Plugin.Host.Communication;
using Dratavo.Plugin.Host.Protocol;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Dratavo.Plugin.Host
{
    public class ApiHostAdapter : IMessageHandler, IDisposable
    {
        readonly ISender _sender;
        APIAdpater _api;
        ApiMethodInvoker _apiMethodInvoker;

        readonly JsonSerializer _serializer;

        public ApiHostAdapter()
        {
            // Enums are written as their names rather than as numbers in every outgoing event
            // payload.
            _serializer = JsonSerializer.CreateDefault(new JsonSerializerSettings
            {
                Converters = { new StringEnumConverter() }
            });
        }

        public ApiHostAdapter(ISender sender, ManualResetEvent shutdownToken) : this()
        {
            _sender = sender;
            _api = new Dratavo.Plugin.Host.APIAdpater();
            this._apiMethodInvoker = new ApiMethodInvoker(this._api, sender, shutdownToken);
            this.RegisterToAllEvents();
        }

        void RegisterToAllEvents()
        {
            var eventInfos = _api.GetType().GetEvents();
            foreach (var eventInfo in eventInfos)
            {
                // The handler object is not stored, because the delegate it attaches keeps it
                // reachable for as long as the API holds the subscription. Each event's delegate
                // type must accept an Action<object>; otherwise AddEventHandler throws and
                // construction fails.
                new GenericEventHandler(this, _api, eventInfo);
            }
        }

        class GenericEventHandler
        {
            readonly string _eventName;
            readonly ApiHostAdapter _adapter;

            public GenericEventHandler(ApiHostAdapter adapter, APIAdpater api, EventInfo eventInfo)
            {
                _adapter = adapter;
                _eventName = eventInfo.Name;
                eventInfo.AddEventHandler(api, new Action<object>(OnEvent));
            }

            void OnEvent(object args)
            {
                _adapter.InvokeEvent(_eventName, args);
            }
        }

        /// <summary>
        /// Errors while serializing or sending are logged and swallowed, so a failing event never
        /// propagates into the code that raised it. With no sender, as after the parameterless
        /// constructor, the event is dropped.
        /// </summary>
        internal void InvokeEvent(string name, object args)
        {
            try
            {
                _sender?.Send(JObject.FromObject(new EventMessage
                {
                    Name = name,
                    Data = args
                }, _serializer));
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"invoke event '{name}' error");
            }
        }

        public void OnMessage(string message, MessageType messageType)
        {
            switch (messageType)
            {
                case MessageType.Text:
                    // Running on the thread pool keeps the receive path unblocked, so several
                    // messages can be processed at once and their replies may arrive in any order.
                    Task.Run(() => { HandleTextMessageAsync(message); });
                    break;
            }
        }

        void HandleTextMessageAsync(string messageText)
        {
            try
            {
                _apiMethodInvoker.ExecuteMethod(messageText);
            }
            catch (Exception e)
            {
                Logger.Error(e, $"invalid message: '{messageText}'");
            }
        }

        public void Dispose()
        {
            _api?.Dispose();
        }
    }
}
