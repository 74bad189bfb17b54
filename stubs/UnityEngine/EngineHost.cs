// The stand-in's own class, not part of Unity: the handle through which a host (the example, the
// tests) drives the engine stand-in. It runs one frame in Unity's order (fixed steps with physics,
// Start, Update, coroutines, Invoke, LateUpdate, audio, end-of-frame destruction), sets input and
// clears the scene and clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static readonly List<GameObject> Scene = new List<GameObject>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> Invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> Destroys = new List<KeyValuePair<Object, float>>();
        private static float _fixedAccumulator;

        internal static bool BuildingAsset;

        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public MethodInfo Method;
            public float Due;
            public float Repeat;
        }

        /// <summary>
        /// Runs one frame of deltaTime unscaled seconds.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.frameCount++;
            Time.realtimeSinceStartup += deltaTime;
            Time.frameDeltaTime = deltaTime * Time.timeScale;
            Time.frameTime += Time.frameDeltaTime;

            ForEachComponent(c => c.EngineFrame(deltaTime));

            FlushStarts();
            _fixedAccumulator += Time.frameDeltaTime;
            // The number of fixed steps per frame has no cap here, so a long frame runs every step
            // it covers; Unity limits the time a single frame can add through
            // Time.maximumDeltaTime.
            while (_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0f)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTimeNow += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    Send(m => m.FixedUpdate);
                    ForEachComponent(c => c.EngineFixedStep(Time.fixedDeltaTime));
                }
                finally
                {
                    Time.inFixedStep = false;
                }
                FlushStarts();
            }

            FlushStarts();
            Send(m => m.Update);
            RunCoroutines();
            RunInvokes();
            FlushStarts();
            Send(m => m.LateUpdate);
            EndOfFrame();
        }

        public static void SetAxis(string axisName, float value)
        {
            Input.axes[axisName] = value;
        }

        /// <summary>
        /// Presses or releases a key; a key pressed now reads as down during the next frame.
        /// </summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (!pressed)
            {
                Input.held.Remove(key);
            }
            else if (!Input.held.ContainsKey(key))
            {
                Input.held[key] = Time.frameCount + 1;
            }
        }

        /// <summary>
        /// Destroys every object of the scene (with OnDisable and OnDestroy), and sets the clock,
        /// time scale and input back to the start.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in SceneObjects())
            {
                if (ReferenceEquals(go.transform.parent, null))
                {
                    DestroyNow(go);
                }
            }
            Scene.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Destroys.Clear();
            _fixedAccumulator = 0f;
            Time.frameTime = 0f;
            Time.fixedTimeNow = 0f;
            Time.frameDeltaTime = 0f;
            Time.realtimeSinceStartup = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Input.axes.Clear();
            Input.held.Clear();
        }

        internal static void AddToScene(GameObject go)
        {
            Scene.Add(go);
        }

        internal static List<GameObject> SceneObjects()
        {
            Scene.RemoveAll(go => go.destroyed);
            return new List<GameObject>(Scene);
        }

        private static void ForEachComponent(Action<Component> action)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && c.IsEnabled && go.activeInHierarchy)
                    {
                        action(c);
                    }
                }
            }
        }

        private static void Send(Func<Messages, MethodInfo> message)
        {
            ForEachComponent(c =>
            {
                MethodInfo m = message(c.messages);
                if (m != null && c.started)
                {
                    c.Send(m);
                }
            });
        }

        private static void FlushStarts()
        {
            ForEachComponent(c =>
            {
                if (!c.started && c.awoken)
                {
                    c.started = true;
                    c.Send(c.messages.Start);
                }
            });
        }

        /// <summary>
        /// Brings the hierarchy under go in line with its active state: Awake and OnEnable for what
        /// has become active, OnDisable and stopped coroutines for what has become inactive.
        /// </summary>
        internal static void RefreshActivation(GameObject go)
        {
            bool now = go.activeInHierarchy;
            if (now != go.wasActive)
            {
                go.wasActive = now;
                foreach (Component c in go.components.ToArray())
                {
                    if (now && !go.activeInHierarchy)
                    {
                        break;
                    }
                    if (c.destroyed)
                    {
                        continue;
                    }
                    if (now)
                    {
                        c.Activate();
                    }
                    else
                    {
                        c.Deactivate();
                    }
                }
                if (!now)
                {
                    Coroutines.RemoveAll(r => r.owner.gameObject == go);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                RefreshActivation(child.gameObject);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            Step(coroutine);
            if (!coroutine.finished)
            {
                Coroutines.Add(coroutine);
            }
            return coroutine;
        }

        /// <summary>
        /// Runs the coroutine to its next yield and records what it waits for.
        /// </summary>
        private static void Step(Coroutine coroutine)
        {
            while (coroutine.stack.Count > 0)
            {
                IEnumerator top = coroutine.stack.Peek();
                if (!top.MoveNext())
                {
                    coroutine.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                // Every yielded value other than an IEnumerator or WaitForSeconds, including a
                // Coroutine returned by StartCoroutine, only waits for the next frame's coroutine
                // pass; Unity waits until such a nested Coroutine has finished.
                coroutine.resumeFrame = Time.frameCount + 1;
                coroutine.resumeAt = yielded is WaitForSeconds wait ? Time.time + wait.seconds : float.NegativeInfinity;
                return;
            }
            coroutine.finished = true;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine coroutine in Coroutines.ToArray())
            {
                if (!Coroutines.Contains(coroutine) || coroutine.owner.destroyed)
                {
                    Coroutines.Remove(coroutine);
                    continue;
                }
                if (Time.frameCount < coroutine.resumeFrame || Time.time < coroutine.resumeAt)
                {
                    continue;
                }
                Step(coroutine);
                if (coroutine.finished)
                {
                    Coroutines.Remove(coroutine);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            MethodInfo method = null;
            for (Type t = owner.GetType(); t != null && method == null; t = t.BaseType)
            {
                method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            if (method == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Time.time + time, Repeat = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            Invokes.RemoveAll(i => ReferenceEquals(i.Owner, owner) && i.Method.Name == methodName);
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in Invokes.ToArray())
            {
                while (Invokes.Contains(entry) && !entry.Owner.destroyed && entry.Due <= Time.time)
                {
                    if (entry.Repeat > 0f)
                    {
                        entry.Due += entry.Repeat;
                    }
                    else
                    {
                        Invokes.Remove(entry);
                    }
                    entry.Owner.Send(entry.Method);
                }
                if (entry.Owner.destroyed)
                {
                    Invokes.Remove(entry);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!ReferenceEquals(obj, null))
            {
                Destroys.Add(new KeyValuePair<Object, float>(obj, delay > 0f ? Time.time + delay : float.NegativeInfinity));
            }
        }

        private static void EndOfFrame()
        {
            foreach (KeyValuePair<Object, float> entry in Destroys.ToArray())
            {
                if (entry.Value <= Time.time)
                {
                    Destroys.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.ToArray())
                {
                    DestroyComponent(c);
                }
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                go.wasActive = false;
            }
            else if (obj is Transform t)
            {
                // Destroying a Transform removes its whole GameObject here, whereas Unity refuses
                // to destroy a Transform component and logs an error.
                DestroyNow(t.gameObject);
            }
            else if (obj is Component component)
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            c.Deactivate();
            if (c.awoken)
            {
                c.Send(c.messages.OnDestroy);
            }
            c.destroyed = true;
            Coroutines.RemoveAll(r => ReferenceEquals(r.owner, c));
            Invokes.RemoveAll(i => ReferenceEquals(i.Owner, c));
        }
    }
}
