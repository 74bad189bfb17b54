/*
 * Keeps a named list of listeners that each receive one argument when the event is raised.
 * Listeners run in the order they registered, a delegate added twice runs twice, and unregistering
 * removes one occurrence.
 */
using System;
using System.Collections.Generic;

namespace SeltaVel.Core.Widgets
{
    /// <summary>
    /// A named event whose listeners receive one argument.
    /// </summary>
    public class CallbackWithArg<T>
    {
        private readonly List<Action<T>> _listeners = new List<Action<T>>();

        private readonly string _name;

        public CallbackWithArg(string name)
        {
            _name = name;
        }

        public void RegWithEvent(Action<T> listener)
        {
            _listeners.Add(listener);
        }

        public void UnregWithEvent(Action<T> listener)
        {
            _listeners.Remove(listener);
        }

        public void CallMyEvent(T arg)
        {
            // Iterating over a copy lets a listener register or unregister during the call.
            foreach (Action<T> listener in _listeners.ToArray())
            {
                listener(arg);
            }
        }

        public override string ToString()
        {
            return _name;
        }
    }
}
