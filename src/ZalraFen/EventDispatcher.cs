using System;
using System.Collections.Generic;

namespace ZalraFen
{
    /// <summary>
    /// Sends named events with their data to every listener added for that name.
    /// </summary>
    public class EventDispatcher
    {
        public static EventDispatcher Instance { get; } = new EventDispatcher();

        private readonly Dictionary<string, List<Action<string, object>>> listeners = new Dictionary<string, List<Action<string, object>>>();

        public void AddListener(string evt, Action<string, object> listener)
        {
            if (listeners.ContainsKey(evt) == false)
            {
                listeners.Add(evt, new List<Action<string, object>>());
            }
            listeners[evt].Add(listener);
        }

        /// <summary>
        /// Removes every listener whose method belongs to target.
        /// </summary>
        public void RemoveAllListeners(object target)
        {
            foreach (var list in listeners.Values)
            {
                list.RemoveAll(l => l.Target == target);
            }
        }

        public void Dispatch(string evt, object data)
        {
            if (listeners.TryGetValue(evt, out var list))
            {
                foreach (var listener in list.ToArray())
                {
                    listener(evt, data);
                }
            }
        }
    }
}
