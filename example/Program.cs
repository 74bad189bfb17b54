// The start: the engine's part only. It builds the scene a game of this kind starts with, runs the
// frame loop for the seconds given on the command line (default 5) and prints once a simulated
// second each playing audio source (object, clip, volume).
using System;
using System.Globalization;
using SeltaVel.Core.Timing;
using SeltaVel.Effects;
using SeltaVel.Effects.BasicSounds;
using SeltaVel.Effects.Cameras;
using SeltaVel.Effects.MusicManagers;
using SeltaVel.Effects.SpecialSounds;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Fixed step in seconds for each simulated frame; at 0.02 s the loop runs 50 frames per
    /// simulated second.
    /// </summary>
    private const float FrameTime = 0.02f;

    public static int Main(string[] args)
    {
        // The invariant culture makes "2.5" mean two and a half seconds under any locale; text
        // that is not a number throws FormatException.
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;

        // Coms.AddRpc looks this object up by the name "GAME STATE", and GameEventsRunner's Awake
        // records the main thread and sets Get.Runner, which makes Get.IsInGame true.
        var gameState = new GameObject("GAME STATE");
        gameState.AddComponent<GameEventsRunner>();
        gameState.AddComponent<NetworkView>();
        gameState.AddComponent<EffectRpcs>();

        // The MainCamera tag makes this Camera.main, which the runner copies into Get.CamData.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<MouseOrbit>();

        new GameObject("Music").AddComponent<AdvMusicPlayer>();

        foreach (Type sound in new[]
                 {
                     typeof(OceanNoise), typeof(WindNoise), typeof(SpaceNoise), typeof(UnderwaterNoise),
                     typeof(ShieldSound), typeof(TurretSound), typeof(SteamSound), typeof(BarrelSound), typeof(CJESound),
                     typeof(CramSound), typeof(HelicopterSound), typeof(IonSound), typeof(JetSound), typeof(LaserSound),
                     typeof(MissileSound), typeof(PropSound)
                 })
        {
            new GameObject(sound.Name).AddComponent(sound);
        }

        int framesPerSecond = (int)Math.Round(1f / FrameTime);
        // The bound is seconds × 50, so 5 gives 250 frames; 2.51 gives 125.5, which runs 125
        // frames, and zero or a negative value runs none.
        for (int frame = 1; frame <= seconds * framesPerSecond; frame++)
        {
            EngineHost.RunFrame(FrameTime);
            if (frame % framesPerSecond == 0)
            {
                Console.WriteLine("t = {0:F0} s", Time.time);
                foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
                {
                    if (source.isPlaying)
                    {
                        Console.WriteLine("  {0}: {1} at volume {2:F2}", source.name, source.clip.name, source.volume);
                    }
                }
            }
        }
        return 0;
    }
}
