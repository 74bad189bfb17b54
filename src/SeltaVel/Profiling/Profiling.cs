using System.Collections.Generic;
using System.Diagnostics;
using SeltaVel.Profiling.ProfileTypes;

namespace SeltaVel.Profiling
{
    /// <summary>
    /// The profiler's switch and the collection its profiles are registered in.
    /// </summary>
    public static class P
    {
        public static bool Active { get; set; }

        public static ProfileCollection Collection { get; } = new ProfileCollection();
    }

    /// <summary>
    /// A module of profiles: its single instance registers them in the profiler's collection when
    /// it is made.
    /// </summary>
    public abstract class AbstractModule<T> where T : AbstractModule<T>, new()
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    var module = new T();
                    module.OnAdd(P.Collection);
                    _instance = module;
                }
                return _instance;
            }
        }

        public abstract void OnAdd(IProfileCollection collection);
    }
}

namespace SeltaVel.Profiling.ProfileTypes
{
    public interface IProfile
    {
        void Start();

        void Finish();

        /// <summary>
        /// Finishes, counting that many items handled (negative: not counted).
        /// </summary>
        void Finish(int items);
    }

    public interface IProfileCollection
    {
        void Add(Grouping group);
    }

    public class ProfileCollection : IProfileCollection
    {
        public List<Grouping> Groups { get; } = new List<Grouping>();

        public void Add(Grouping group)
        {
            Groups.Add(group);
        }
    }

    /// <summary>
    /// A named group of profiles.
    /// </summary>
    public class Grouping
    {
        public Grouping(IProfileCollection collection, string name)
        {
            Name = name;
            collection.Add(this);
        }

        public string Name { get; }

        public List<IProfile> Profiles { get; } = new List<IProfile>();
    }

    /// <summary>
    /// Times the sections between Start and Finish: how many, how long in all, how many items.
    /// </summary>
    public class BasicProfileInDefault : IProfile
    {
        private readonly Stopwatch _watch = new Stopwatch();

        private double _totalSeconds;

        public BasicProfileInDefault(IProfileCollection collection, Grouping group, string name)
        {
            Name = name;
            group.Profiles.Add(this);
        }

        public string Name { get; }

        public int Calls { get; private set; }

        public int Items { get; private set; }

        public double TotalSeconds => _totalSeconds;

        /// <summary>
        /// Starts a section; a section started and never finished is dropped.
        /// </summary>
        public void Start()
        {
            _watch.Restart();
        }

        public void Finish()
        {
            Finish(-1);
        }

        public void Finish(int items)
        {
            if (!_watch.IsRunning)
            {
                return;
            }
            _watch.Stop();
            _totalSeconds += _watch.Elapsed.TotalSeconds;
            Calls++;
            if (items > 0)
            {
                Items += items;
            }
        }
    }
}
