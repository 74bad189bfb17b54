using System;
using SeltaVel.Core.Timing;
using SeltaVel.Effects;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Effects.Tests
{
    /// <summary>
    /// Each test starts from a cleared scene and clock holding what the game's scene starts with:
    /// the GAME STATE object (the core's event runner, the network view, the effect RPCs) and the
    /// main camera.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        protected readonly GameObject GameState;
        protected readonly GameObject MainCamera;

        protected SceneTest()
        {
            EngineHost.Reset();
            UnityEngine.Random.InitState(1);
            GameState = new GameObject("GAME STATE");
            GameState.AddComponent<GameEventsRunner>();
            GameState.AddComponent<NetworkView>();
            GameState.AddComponent<EffectRpcs>();
            MainCamera = new GameObject("Main Camera") { tag = "MainCamera" };
            MainCamera.AddComponent<Camera>();
        }

        /// <summary>
        /// Runs frames of frameTime seconds for the given seconds.
        /// </summary>
        protected static void Run(float seconds, float frameTime = 0.02f)
        {
            for (int i = (int)Math.Round(seconds / frameTime); i > 0; i--)
            {
                EngineHost.RunFrame(frameTime);
            }
        }

        public void Dispose()
        {
            EngineHost.Reset();
        }
    }
}
