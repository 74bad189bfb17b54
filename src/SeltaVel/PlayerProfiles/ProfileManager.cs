using System;
using System.Collections.Generic;

namespace SeltaVel.PlayerProfiles
{
    /// <summary>
    /// The player's settings, one module of each type, made with its defaults when first asked for.
    /// </summary>
    public class ProfileManager
    {
        private readonly Dictionary<Type, object> _modules = new Dictionary<Type, object>();

        public static ProfileManager Instance { get; } = new ProfileManager();

        public T GetModule<T>() where T : class, new()
        {
            lock (_modules)
            {
                if (!_modules.TryGetValue(typeof(T), out object module))
                {
                    module = new T();
                    _modules[typeof(T)] = module;
                }
                return (T)module;
            }
        }
    }

    public enum TeardownPhase
    {
        First,
        Second
    }

    /// <summary>
    /// Lets singletons undo their global registrations between tests, phase by phase.
    /// </summary>
    public static class TestTearDown
    {
        private static readonly SortedDictionary<TeardownPhase, List<Action>> Actions = new SortedDictionary<TeardownPhase, List<Action>>();

        public static void RegisterForSingletonTeardown(TeardownPhase phase, Action action)
        {
            lock (Actions)
            {
                if (!Actions.TryGetValue(phase, out List<Action> list))
                {
                    list = new List<Action>();
                    Actions[phase] = list;
                }
                list.Add(action);
            }
        }

        /// <summary>
        /// Runs every registered action, first phase first, and forgets them.
        /// </summary>
        public static void TearDown()
        {
            List<Action> all;
            lock (Actions)
            {
                all = new List<Action>();
                foreach (List<Action> list in Actions.Values)
                {
                    all.AddRange(list);
                }
                Actions.Clear();
            }
            all.ForEach(a => a());
        }
    }
}
