// Stand-in for the Unity engine's legacy networking (UnityEngine.NetworkView, RPCMode). Each
// NetworkView of the scene stands for one peer's copy of a networked object; an RPC is delivered at
// once, by method name, to the [RPC] methods of the scripts beside the chosen views.
using System;
using System.Reflection;

namespace UnityEngine
{
    public enum RPCMode
    {
        Others
    }

    public sealed class NetworkView : Behaviour
    {
        /// <summary>
        /// Calls the [RPC] method of that name on every other peer's view (RPCMode.Others).
        /// </summary>
        public void RPC(string name, RPCMode mode, params object[] args)
        {
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                NetworkView view = go.GetComponent<NetworkView>();
                if (view == null || ReferenceEquals(view, this) || !view.isActiveAndEnabled)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    MethodInfo method = c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (method != null && method.IsDefined(typeof(RPCAttribute)))
                    {
                        method.Invoke(c, args);
                    }
                }
            }
        }
    }
}
