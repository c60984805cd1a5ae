using System;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    /// <summary>
    /// Events between screens by name: PublishEvent calls each handler subscribed to the name
    /// with the sender. CLOSE_CLASS says a class can no longer be registered for.
    /// </summary>
    public class EventBusHelper
    {
        public const string CLOSE_CLASS = "CLOSE_CLASS";

        static readonly Dictionary<string, List<Action<object>>> handlers = new Dictionary<string, List<Action<object>>>();

        public void Subscribe(string eventName, Action<object> handler)
        {
            if (!handlers.TryGetValue(eventName, out var list))
            {
                handlers[eventName] = list = new List<Action<object>>();
            }
            list.Add(handler);
        }

        public void PublishEvent(string eventName, object sender)
        {
            if (handlers.TryGetValue(eventName, out var list))
            {
                foreach (var handler in list.ToArray())
                {
                    handler(sender);
                }
            }
        }
    }
}
