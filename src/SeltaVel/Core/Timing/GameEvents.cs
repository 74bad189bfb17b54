using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using SeltaVel.Core.Logger;
using SeltaVel.Core.Threading.Callbacks;
using SeltaVel.Core.Threading.Pools;

namespace SeltaVel.Core.Timing
{
    /// <summary>
    /// The length of the step that an event or job covers.
    /// </summary>
    public interface ITimeStep
    {
        float DeltaTime { get; }
    }

    internal sealed class TimeStep : ITimeStep
    {
        public TimeStep(float deltaTime)
        {
            DeltaTime = deltaTime;
        }

        public float DeltaTime { get; }
    }

    /// <summary>
    /// One of the game's events. Handlers take the time step or nothing. By default a handler is
    /// registered once however often it is given; with unique false it is added again each time.
    /// </summary>
    public sealed class GameEvent
    {
        private readonly List<Delegate> _handlers = new List<Delegate>();

        public void RegWithEvent(Action<ITimeStep> handler, bool unique = true)
        {
            Add(handler, unique);
        }

        public void RegWithEvent(Action handler, bool unique = true)
        {
            Add(handler, unique);
        }

        public void UnregWithEvent(Action<ITimeStep> handler)
        {
            Remove(handler);
        }

        public void UnregWithEvent(Action handler)
        {
            Remove(handler);
        }

        private void Add(Delegate handler, bool unique)
        {
            lock (_handlers)
            {
                if (!unique || !_handlers.Contains(handler))
                {
                    _handlers.Add(handler);
                }
            }
        }

        private void Remove(Delegate handler)
        {
            lock (_handlers)
            {
                _handlers.Remove(handler);
            }
        }

        /// <summary>
        /// Calls the handlers: the runner fires the frame events, the rest of the game the others
        /// (such as RetriggerMusic).
        /// </summary>
        public void Fire(ITimeStep step)
        {
            Delegate[] handlers;
            lock (_handlers)
            {
                handlers = _handlers.ToArray();
            }
            foreach (Delegate handler in handlers)
            {
                if (handler is Action<ITimeStep> withStep)
                {
                    withStep(step);
                }
                else
                {
                    ((Action)handler)();
                }
            }
        }
    }

    /// <summary>
    /// Callbacks queued from any thread, run on the main thread by the event runner.
    /// </summary>
    public sealed class MainThreadQueue
    {
        private readonly ConcurrentQueue<ICallback> _queue = new ConcurrentQueue<ICallback>();

        public void DispatchToMainThread(ICallback callback)
        {
            _queue.Enqueue(callback);
        }

        internal void RunAll()
        {
            while (_queue.TryDequeue(out ICallback callback))
            {
                callback.Do();
            }
        }
    }

    /// <summary>
    /// A phase of the game's thread pool: its jobs are performed once a frame.
    /// </summary>
    public sealed class ThreadPoolPhase
    {
        private readonly List<IThreadTask> _jobs = new List<IThreadTask>();

        public void AddJob(IThreadTask job)
        {
            lock (_jobs)
            {
                _jobs.Add(job);
            }
        }

        public void RemoveJob(IThreadTask job)
        {
            lock (_jobs)
            {
                _jobs.Remove(job);
            }
        }

        internal void Perform(ITimeStep step)
        {
            IThreadTask[] jobs;
            lock (_jobs)
            {
                jobs = _jobs.ToArray();
            }
            foreach (IThreadTask job in jobs)
            {
                job.Perform(step);
            }
        }
    }

    public sealed class ThreadPoolPhases
    {
        public ThreadPoolPhase LastPhase { get; } = new ThreadPoolPhase();
    }

    /// <summary>
    /// The game's frame events, the main-thread queue and the thread-pool phases. The event runner
    /// on the scene's GAME STATE object fires them.
    /// </summary>
    public class GameEvents
    {
        public static readonly GameEvent StartEvent = new GameEvent();
        public static readonly GameEvent UpdateEvent = new GameEvent();
        public static readonly GameEvent Once_Second = new GameEvent();
        public static readonly GameEvent PrePreFixedUpdateEvent = new GameEvent();
        public static readonly GameEvent FixedUpdateEvent = new GameEvent();
        public static readonly GameEvent PrePreLateUpdate = new GameEvent();
        public static readonly GameEvent LateUpdate = new GameEvent();
        public static readonly GameEvent AfterLateUpdate = new GameEvent();
        public static readonly GameEvent RetriggerMusic = new GameEvent();

        public static readonly MainThreadQueue Callbacks = new MainThreadQueue();

        public static readonly ThreadPoolPhases Pool = new ThreadPoolPhases();

        public void __EnterDegradedMode()
        {
            AdvLogger.LogInfo("Frame rate is low: entering degraded mode", LogOptions.None);
        }

        public void __LeaveDegradedMode()
        {
            AdvLogger.LogInfo("Frame rate has recovered: leaving degraded mode", LogOptions.None);
        }
    }
}
