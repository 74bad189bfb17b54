using System;
using SeltaVel.Core.Enumerations;
using SeltaVel.Core.SeaSurface;
using UnityEngine;

namespace SeltaVel.Core.UniverseRepresentation
{
    /// <summary>
    /// A position in the main planet's frame, whose sea level is at altitude (y) 0.
    /// </summary>
    public struct GlobalPosition
    {
        public GlobalPosition(bool valid, Vector3 position)
        {
            Valid = valid;
            Position = position;
        }

        public bool Valid { get; }

        public Vector3 Position { get; }
    }

    /// <summary>
    /// A position and rotation in a frame.
    /// </summary>
    public struct PosRot
    {
        public PosRot(Vector3 position, Quaternion rotation)
        {
            Position = position;
            Rotation = rotation;
        }

        public Vector3 Position { get; }

        public Quaternion Rotation { get; }

        public static explicit operator PosRot(Vector3 position)
        {
            return new PosRot(position, Quaternion.identity);
        }
    }

    /// <summary>
    /// A planet's frame of reference, with its sea at height 0 under the given waves.
    /// </summary>
    public class Frame
    {
        public float GetWaterHeightAtFramePoint(WaveSettings waves, PosRot point, QueryType queryType)
        {
            return waves.Amplitude * (float)Math.Sin(2.0 * Math.PI * point.Position.x / waves.Wavelength);
        }
    }

    public static class PlanetList
    {
        public static Frame MainFrame { get; } = new Frame();
    }

    public static class UniMath
    {
        public static Frame MainFrame
        {
            get { return PlanetList.MainFrame; }
        }

        public static class GlobalPosition
        {
            /// <summary>
            /// Height above sea level.
            /// </summary>
            public static float GetAltitude(UniverseRepresentation.GlobalPosition position)
            {
                return position.Position.y;
            }
        }
    }

    /// <summary>
    /// Something with a position and rotation that any thread may read while it exists.
    /// </summary>
    public interface IPositionAndRotation
    {
        Vector3 SafePosition { get; }

        Quaternion SafeRotation { get; }

        bool Exists { get; }
    }

    /// <summary>
    /// A game object placed in a planet's frame, whose pose other code reads through it.
    /// </summary>
    public class ThreadedGameObject : MonoBehaviour, IPositionAndRotation
    {
        private IPositionAndRotation _frame;

        public virtual void Awake()
        {
        }

        public void SetFrame(IPositionAndRotation frame)
        {
            _frame = frame;
        }

        public Vector3 SafePosition => _frame.SafePosition;

        public Quaternion SafeRotation => _frame.SafeRotation;

        public bool Exists => _frame != null && _frame.Exists;
    }
}

namespace SeltaVel.Core.UniverseRepresentation.Positioning
{
    /// <summary>
    /// The pose of a transform in a frame.
    /// </summary>
    public class GlobalPositionFromTransform : IPositionAndRotation
    {
        private readonly Transform _transform;

        public GlobalPositionFromTransform(Frame frame, Transform transform)
        {
            _transform = transform;
        }

        public Vector3 SafePosition => _transform.position;

        public Quaternion SafeRotation => _transform.rotation;

        public bool Exists => _transform != null;
    }
}
