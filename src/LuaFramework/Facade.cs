/*
 * Holds one manager per type and a list of handlers per command name. Sending a command runs that
 * name's handlers in the order they were registered, synchronously on the caller's thread.
 */
using System;
using System.Collections.Generic;

namespace LuaFramework {
    /// <summary>
    /// The one facade: holds the managers and routes commands to the handlers registered for
    /// their name; a command nobody registered for does nothing.
    /// </summary>
    public class Facade {
        public static readonly Facade Instance = new Facade();

        private Dictionary<Type, Manager> managers = new Dictionary<Type, Manager>();
        private Dictionary<string, List<Action<object>>> commands = new Dictionary<string, List<Action<object>>>();

        public void AddManager<T>(T manager) where T : Manager {
            // A second manager of the same type replaces the first.
            managers[typeof(T)] = manager;
        }

        public T GetManager<T>() where T : Manager {
            Manager manager;
            managers.TryGetValue(typeof(T), out manager);
            // Managers are keyed by their exact registered type, so this is null only when none
            // was added for T.
            return manager as T;
        }

        public void RegisterCommand(string name, Action<object> handler) {
            List<Action<object>> handlers;
            if (!commands.TryGetValue(name, out handlers)) {
                handlers = new List<Action<object>>();
                commands.Add(name, handlers);
            }
            // Registering the same handler twice makes it run twice per send.
            handlers.Add(handler);
        }

        public void SendMessageCommand(string name, object body) {
            List<Action<object>> handlers;
            if (commands.TryGetValue(name, out handlers)) {
                // A copy is iterated, so a handler may register more handlers for this name while
                // it runs; those run from the next send.
                foreach (var handler in handlers.ToArray()) handler(body);
            }
        }
    }
}
