/*
 * Turns its object from mouse movement: yaw and pitch together, yaw alone, or pitch alone,
 * depending on axes. Pitch accumulates in rotationY. In the combined mode, yaw is rebuilt each
 * frame from the transform's current angle, so turns made elsewhere are kept. Sensitivities are
 * rewritten every frame from the profile's mouse speed.
 */
using SeltaVel.Core;
using SeltaVel.Core.Enumerations;
using SeltaVel.Core.Help;
using SeltaVel.Core.Widgets;
using SeltaVel.PlayerProfiles;
using UnityEngine;

namespace SeltaVel.Effects.Cameras
{
    public class MouseLook : MonoBehaviour
    {
        public enumRotationAxes axes = enumRotationAxes.MouseXAndY;

        public float sensitivityX = 15f;

        public float sensitivityY = 15f;

        public float minimumX = -360f;

        public float maximumX = 360f;

        private readonly float minimumY = -89f;

        private readonly float maximumY = 89f;

        private MViewAndControl _options;

        public GameTime DisableForAFewFrames = new GameTime();

        public float rotationY;

        public float rotationX;

        public void Start()
        {
            _options = ProfileManager.Instance.GetModule<MViewAndControl>();
            // Freezing Rigidbody rotation keeps physics from turning the object against the mouse.
            if (GetComponent<Rigidbody>())
            {
                GetComponent<Rigidbody>().freezeRotation = true;
            }
        }

        public void Update()
        {
            // Input is skipped while mouse look is off or while DisableForAFewFrames.Since is at
            // most 0.1.
            if (Core.Constants.Get.UserInput.MouseLookEnabled && DisableForAFewFrames.Since > 0.1f)
            {
                // A paused game (timeScale 0) counts as 1 so the view still turns; slow motion
                // lowers the factor, which is then remapped by Interp.TwoPoints with the ranges
                // 0–1 and 0.5–1.
                var timeScaleFactor = Time.timeScale == 0f ? 1f : Mathf.Min(Time.timeScale, 1f);
                timeScaleFactor = Interp.TwoPoints(0f, 1f, 0.5f, 1f, timeScaleFactor);
                if (axes == enumRotationAxes.MouseXAndY)
                {
                    rotationX = transform.localEulerAngles.y + (Input.GetAxis("Mouse X") * sensitivityX * timeScaleFactor);
                    rotationY += Input.GetAxis("Mouse Y") * sensitivityY * timeScaleFactor * _options
                        .GetMouseInvertSign();
                    // Clamping to ±89 keeps the view from tipping past straight up or down; the
                    // pitch is applied negated.
                    rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
                    transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0f);
                }
                else if (axes == enumRotationAxes.MouseX)
                {
                    transform.Rotate(0f, Input.GetAxis("Mouse X") * sensitivityX * timeScaleFactor, 0f);
                }
                else
                {
                    rotationY += Input.GetAxis("Mouse Y") * sensitivityY * timeScaleFactor * _options
                        .GetMouseInvertSign();
                    rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
                    transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0f);
                }
            }
            // Sensitivities are set after the rotation, so each frame uses the previous frame's
            // profile speed, and the first frame uses the inspector value.
            var mouseSpeed = _options.GetMouseSpeed();
            sensitivityX = 15f * mouseSpeed.x;
            sensitivityY = 15f * mouseSpeed.y;
        }

        /// <summary>
        /// Wraps at most once by 360 before clamping: 400 becomes 40 and -370 becomes -10, but 800
        /// only becomes 440.
        /// </summary>
        public static float ClampAngle(float angle, float min, float max)
        {
            if (angle < -360f)
            {
                angle += 360f;
            }
            if (angle > 360f)
            {
                angle -= 360f;
            }
            return Mathf.Clamp(angle, min, max);
        }
    }
}
