using System;
using SeltaVel.Core.Logger;
using UnityEngine;

namespace SeltaVel.Core.Networking
{
    public static class Net
    {
        /// <summary>
        /// True when this game hosts a multiplayer game.
        /// </summary>
        public static bool IsServer { get; set; }
    }

    /// <summary>
    /// A remote call to make through the game's NetworkView.
    /// </summary>
    public class RpcRequest
    {
        public RpcRequest(Action<NetworkView> send)
        {
            Send = send;
        }

        public Action<NetworkView> Send { get; }
    }

    public static class Coms
    {
        /// <summary>
        /// Sends the request through the NetworkView of the scene's GAME STATE object.
        /// </summary>
        public static void AddRpc(RpcRequest request)
        {
            NetworkView view = GameObject.Find("GAME STATE")?.GetComponent<NetworkView>();
            if (view == null)
            {
                AdvLogger.LogWarning("No network view on GAME STATE: a remote call was dropped");
                return;
            }
            request.Send(view);
        }
    }
}
