using SeltaVel.Core.Timing;
using SeltaVel.Core.UniverseRepresentation;
using UnityEngine;

namespace SeltaVel.Core.Constants
{
    /// <summary>
    /// The game's global state.
    /// </summary>
    public static class Get
    {
        internal static GameEventsRunner Runner;

        /// <summary>
        /// Set by unit tests of the game that run without its effects.
        /// </summary>
        public static bool IsUnitTesting { get; set; }

        /// <summary>
        /// True while a game scene with its event runner exists.
        /// </summary>
        public static bool IsInGame
        {
            get { return Runner != null; }
        }

        public static UserInputState UserInput { get; } = new UserInputState();

        /// <summary>
        /// The main camera's pose, as of the event runner's last step.
        /// </summary>
        public static CameraData CamData { get; internal set; } = new CameraData(null);
    }

    public class UserInputState
    {
        /// <summary>
        /// False while the interface has the mouse.
        /// </summary>
        public bool MouseLookEnabled { get; set; } = true;
    }

    public class CameraData
    {
        public CameraData(Camera main)
        {
            Main = main;
            IsValid = main != null;
            if (IsValid)
            {
                Position = main.transform.position;
                Rotation = main.transform.rotation;
            }
            GlobalPosition = new GlobalPosition(IsValid, Position);
        }

        public bool IsValid { get; }

        public Camera Main { get; }

        public Vector3 Position { get; }

        public Quaternion Rotation { get; } = Quaternion.identity;

        /// <summary>
        /// The camera's position in the main planet's frame.
        /// </summary>
        public GlobalPosition GlobalPosition { get; }
    }
}
