using SeltaVel.Core.Constants;
using SeltaVel.Core.Help;
using UnityEngine;

namespace SeltaVel.Core.Timing
{
    /// <summary>
    /// The core's runner, on the scene's GAME STATE object: it fires the game's events from the
    /// engine's Start, FixedUpdate, Update and LateUpdate, runs the callbacks dispatched to the main
    /// thread and the jobs of the thread-pool phase each frame, and keeps the cached clocks and the
    /// camera data current.
    /// </summary>
    public class GameEventsRunner : MonoBehaviour
    {
        private float _nextSecond = 1f;

        public void Awake()
        {
            Aux.MainThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
            Get.Runner = this;
            Refresh();
        }

        public void Start()
        {
            GameEvents.StartEvent.Fire(new TimeStep(0f));
        }

        public void FixedUpdate()
        {
            Refresh();
            var step = new TimeStep(Time.deltaTime);
            GameEvents.PrePreFixedUpdateEvent.Fire(step);
            GameEvents.FixedUpdateEvent.Fire(step);
        }

        public void Update()
        {
            Refresh();
            var step = new TimeStep(Time.deltaTime);
            GameEvents.Callbacks.RunAll();
            GameEvents.UpdateEvent.Fire(step);
            if (Time.time >= _nextSecond)
            {
                _nextSecond += 1f;
                GameEvents.Once_Second.Fire(new TimeStep(1f));
            }
        }

        public void LateUpdate()
        {
            Refresh();
            var step = new TimeStep(Time.deltaTime);
            GameEvents.PrePreLateUpdate.Fire(step);
            GameEvents.LateUpdate.Fire(step);
            GameEvents.Pool.LastPhase.Perform(step);
            GameEvents.Callbacks.RunAll();
            GameEvents.AfterLateUpdate.Fire(step);
        }

        private static void Refresh()
        {
            GameTimer.Instance.TimeCache = Time.time;
            GameTimer.Instance.RealTimeSinceStartUpCache = Time.realtimeSinceStartup;
            Get.CamData = new CameraData(Camera.main);
        }
    }
}
