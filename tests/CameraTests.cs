/*
 * Drives MouseLook and MouseOrbit through the engine host with set mouse axes, then checks where
 * the camera points or sits after each frame. The axis values and the shared view-settings module
 * are static state, so each test returns them to zero or to their defaults when it ends.
 * Directions are built with Forward and compared with Near, so expected results read as pitch and
 * yaw in degrees, where a negative pitch looks upward.
 */
using SeltaVel.Core.Enumerations;
using SeltaVel.Core.Returns;
using SeltaVel.Effects.Cameras;
using SeltaVel.PlayerProfiles;
using UnityEngine;
using Xunit;

namespace Effects.Tests
{
    public class CameraTests : SceneTest
    {
        /// <summary>
        /// One profile module shared by every test in the process, so any setting changed here must
        /// be restored afterwards.
        /// </summary>
        private static readonly MViewAndControl View = ProfileManager.Instance.GetModule<MViewAndControl>();

        /// <summary>
        /// A settable orbit target; Valid is switched off to check that an invalid target is not
        /// followed.
        /// </summary>
        private sealed class Target : IPositionAndRotationReturn
        {
            public bool Valid { get; set; } = true;

            public Vector3 Position { get; set; }

            public Quaternion Rotation { get; set; } = Quaternion.identity;
        }

        private static void Mouse(float x, float y, float wheel = 0f)
        {
            EngineHost.SetAxis("Mouse X", x);
            EngineHost.SetAxis("Mouse Y", y);
            EngineHost.SetAxis("Mouse ScrollWheel", wheel);
        }

        /// <summary>
        /// Uses a distance tolerance of 1e-3, much looser than Vector3 ==, whose squared tolerance
        /// of about 1e-10 allows only about 1e-5, so small rounding in rotations does not fail the
        /// check.
        /// </summary>
        private static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual);
        }

        /// <summary>
        /// With zero roll, Euler(pitch, yaw, 0) turns forward into (sin yaw cos pitch, -sin pitch,
        /// cos yaw cos pitch); for example, pitch -15 gives a positive y, so the camera looks
        /// upward.
        /// </summary>
        private static Vector3 Forward(float pitch, float yaw) => Quaternion.Euler(pitch, yaw, 0f) * Vector3.forward;

        [Fact]
        public void MouseLookTurnsWithTheMouseUnlessBlockedForAMoment()
        {
            var look = new GameObject("look").AddComponent<MouseLook>();
            Run(0.2f);
            Mouse(1f, 1f);
            EngineHost.RunFrame(0.02f);
            // One frame with both axes at 1 is expected to turn 15 degrees each way, upward and to
            // the right.
            Near(Forward(-15f, 15f), look.transform.forward);
            look.DisableForAFewFrames.Now();
            // While blocked, a 0.06 s frame must leave the view unchanged. The frame after that
            // adds only another 15 degrees each way, not three frames' worth.
            EngineHost.RunFrame(0.06f);
            Near(Forward(-15f, 15f), look.transform.forward);
            EngineHost.RunFrame(0.06f);
            Near(Forward(-30f, 30f), look.transform.forward);
            // Axes are static, so they are zeroed to keep them from leaking into later tests.
            Mouse(0f, 0f);
        }

        /// <summary>
        /// Cases, by row: only yaw turns; only pitch turns; invert flips pitch to +30 while speed 2
        /// doubles both angles to 30; a time scale of 0.5 with x alone gives 11.25 degrees of yaw;
        /// y = 5 over two frames would reach 150 degrees but stops at the -89 pitch limit.
        /// </summary>
        [Theory]
        [InlineData(enumRotationAxes.MouseX, 1f, 1f, false, 1f, 1f, 1, 0f, 15f)]
        [InlineData(enumRotationAxes.MouseY, 1f, 1f, false, 1f, 1f, 1, -15f, 0f)]
        [InlineData(enumRotationAxes.MouseXAndY, 1f, 1f, true, 2f, 1f, 1, 30f, 30f)]
        [InlineData(enumRotationAxes.MouseXAndY, 1f, 0f, false, 1f, 0.5f, 1, 0f, 11.25f)]
        [InlineData(enumRotationAxes.MouseXAndY, 0f, 5f, false, 1f, 1f, 2, -89f, 0f)]
        public void MouseLookAxesSpeedInvertTimeScaleAndPitchLimit(enumRotationAxes axes, float x, float y, bool invert, float speed, float timeScale, int frames, float pitch, float yaw)
        {
            var look = new GameObject("look").AddComponent<MouseLook>();
            look.axes = axes;
            View.InvertMouse = invert;
            View.MouseSpeed = new Vector2(speed, speed);
            try
            {
                Run(0.2f);
                Mouse(x, y);
                Time.timeScale = timeScale;
                Run(frames * 0.02f);
                Near(Forward(pitch, yaw), look.transform.forward);
            }
            finally
            {
                // Restored in finally so that a failed assertion cannot leave inverted or sped-up
                // mouse settings for other tests.
                View.InvertMouse = false;
                View.MouseSpeed = new Vector2(1f, 1f);
                Mouse(0f, 0f);
            }
        }

        [Fact]
        public void MouseOrbitCirclesItsTargetInTheTargetsFrame()
        {
            var orbit = new GameObject("orbit").AddComponent<MouseOrbit>();
            var target = new Target { Position = new Vector3(0f, 0f, 100f) };
            orbit.OrbitTarget = target;
            EngineHost.RunFrame(0.02f);
            // On the first frame, the orbit sits 10 units in front of the target at (0, 0, 100),
            // toward the origin.
            Near(new Vector3(0f, 0f, 90f), orbit.transform.position);
            // 0.72 x 250 x 0.5 = 90 degrees of yaw; 0.5 x 120 x 0.5 = 30 degrees of pitch upward.
            Mouse(0.72f, 0.5f);
            EngineHost.RunFrame(0.02f);
            Mouse(0f, 0f);
            // The orbit stays 10 units from the target, straight back along its own view
            // direction.
            Near(new Vector3(0f, 0f, 100f) - 10f * Forward(-30f, 90f), orbit.transform.position);
            orbit.UseOrbitTargetRotation = true;
            target.Rotation = Quaternion.Euler(0f, 90f, 0f);
            EngineHost.RunFrame(0.02f);
            // With UseOrbitTargetRotation on, the target's 90 degrees of yaw are added to the
            // orbit's own 90, giving 180.
            Near(Forward(-30f, 180f), orbit.transform.forward);
            Near(new Vector3(0f, 0f, 100f) - 10f * Forward(-30f, 180f), orbit.transform.position);
            target.Valid = false;
            target.Position = Vector3.zero;
            EngineHost.RunFrame(0.02f);
            // Once the target is invalid, its new position at the origin is ignored. The orbit
            // stays around (0, 0, 100), and its yaw falls back to 90.
            Near(new Vector3(0f, 0f, 100f) - 10f * Forward(-30f, 90f), orbit.transform.position);
        }

        /// <summary>
        /// Both signs are checked, since in Unity a pitch of -20 reads back from eulerAngles as 340
        /// degrees.
        /// </summary>
        [Theory]
        [InlineData(-20f)]
        [InlineData(20f)]
        public void MouseOrbitKeepsItsStartingPitchOnTheFirstFrame(float pitch)
        {
            var orbit = new GameObject("orbit").AddComponent<MouseOrbit>();
            orbit.transform.rotation = Quaternion.Euler(pitch, 30f, 0f);
            EngineHost.RunFrame(0.02f);
            Near(Forward(pitch, 30f), orbit.transform.forward);
        }

        [Theory]
        [InlineData(1f, 1, 4f)]
        [InlineData(1f, 3, 1f)]
        [InlineData(-10f, 1, 50f)]
        public void MouseOrbitWheelZoomsBetweenOneAndFifty(float wheel, int frames, float distance)
        {
            var orbit = new GameObject("orbit").AddComponent<MouseOrbit>();
            EngineHost.RunFrame(0.02f);
            Mouse(0f, 0f, wheel);
            Run(frames * 0.02f);
            Mouse(0f, 0f);
            // Exact float equality holds because each expected value is either a clamp bound or
            // reached exactly.
            Assert.Equal(distance, orbit.distance);
        }
    }
}
