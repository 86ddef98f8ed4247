using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ConfigurationManager.Infrastructure
{
    public class Message
    {
        public Message(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public object Payload { get; set; }
    }

    public class Messenger
    {
        private readonly Dictionary<string, List<Delegate>> handlers = new Dictionary<string, List<Delegate>>();

        public void Register<T>(string key, Action<T> handler)
        {
            lock (handlers)
            {
                if (!handlers.TryGetValue(key, out var list))
                    handlers[key] = list = new List<Delegate>();
                list.Add(handler);
            }
        }

        public void DeRegister(string key, Action<Message> handler)
        {
            lock (handlers)
            {
                if (handlers.TryGetValue(key, out var list))
                    list.RemoveAll(d => d.Equals(handler));
            }
        }

        public void DeRegister(object recipient)
        {
            lock (handlers)
            {
                foreach (var list in handlers.Values)
                    list.RemoveAll(d => IsOf(d.Target, recipient));
            }
        }

        // A lambda that captures locals has a closure as its target; the closure holds the recipient in a field.
        private static bool IsOf(object target, object recipient)
        {
            if (target == null) return false;
            if (ReferenceEquals(target, recipient)) return true;
            return target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false)
                && target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(f => IsOf(f.GetValue(target), recipient));
        }

        public void Send<T>(string key, T message)
        {
            Delegate[] list;
            lock (handlers)
            {
                if (!handlers.TryGetValue(key, out var registered)) return;
                list = registered.ToArray();
            }
            foreach (var handler in list.OfType<Action<T>>())
                handler(message);
        }
    }
}
