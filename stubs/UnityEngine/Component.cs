// Stand-in for the Unity engine (UnityEngine.Component, Behaviour, MonoBehaviour): lifecycle
// messages found by name (Awake, OnEnable, Start, OnDisable, OnDestroy), coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal bool awoken;

        internal bool started;

        internal bool enableCalled;

        internal Messages messages;

        public GameObject gameObject { get; private set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        internal void Attach(GameObject owner)
        {
            gameObject = owner;
            messages = Messages.For(GetType());
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        internal virtual bool IsEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// The object has become active in the scene: Awake once, then OnEnable when enabled.
        /// </summary>
        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Send(messages.Awake);
            }
            if (IsEnabled && !enableCalled && gameObject.activeInHierarchy && !destroyed)
            {
                enableCalled = true;
                Send(messages.OnEnable);
                OnEngineEnable();
            }
        }

        internal void Deactivate()
        {
            if (enableCalled)
            {
                enableCalled = false;
                Send(messages.OnDisable);
                OnEngineDisable();
            }
        }

        internal void Send(MethodInfo method)
        {
            if (method != null)
            {
                try
                {
                    method.Invoke(this, null);
                }
                catch (TargetInvocationException e)
                {
                    // An exception thrown by a message reaches the caller here, with its original
                    // stack trace kept. Unity instead logs such an exception and goes on.
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        /// <summary>
        /// Engine-side work of a built-in component when it is enabled or disabled.
        /// </summary>
        internal virtual void OnEngineEnable()
        {
        }

        internal virtual void OnEngineDisable()
        {
        }

        /// <summary>
        /// Engine-side work of a built-in component once a frame (audio) and once a fixed step
        /// (physics).
        /// </summary>
        internal virtual void EngineFrame(float unscaledDeltaTime)
        {
        }

        internal virtual void EngineFixedStep(float fixedDeltaTime)
        {
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (value)
                {
                    if (gameObject.activeInHierarchy)
                    {
                        Activate();
                    }
                }
                else
                {
                    Deactivate();
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && gameObject.activeInHierarchy; }
        }

        internal override bool IsEnabled
        {
            get { return _enabled; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineHost.StartCoroutine(this, routine);
        }

        public void Invoke(string methodName, float time)
        {
            EngineHost.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineHost.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName)
        {
            EngineHost.CancelInvoke(this, methodName);
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float resumeAt;
        internal int resumeFrame;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// The lifecycle and per-frame methods a component class declares, found by name once per type
    /// (private ones and those of base classes too), as Unity finds them.
    /// </summary>
    internal sealed class Messages
    {
        private static readonly Dictionary<Type, Messages> Cache = new Dictionary<Type, Messages>();

        public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy;

        public static Messages For(Type type)
        {
            lock (Cache)
            {
                if (!Cache.TryGetValue(type, out Messages m))
                {
                    m = new Messages
                    {
                        Awake = Find(type, "Awake"),
                        OnEnable = Find(type, "OnEnable"),
                        Start = Find(type, "Start"),
                        Update = Find(type, "Update"),
                        FixedUpdate = Find(type, "FixedUpdate"),
                        LateUpdate = Find(type, "LateUpdate"),
                        OnDisable = Find(type, "OnDisable"),
                        OnDestroy = Find(type, "OnDestroy")
                    };
                    Cache[type] = m;
                }
                return m;
            }
        }

        internal static MethodInfo Find(Type type, string name)
        {
            if (!typeof(MonoBehaviour).IsAssignableFrom(type))
            {
                return null;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }
    }
}
