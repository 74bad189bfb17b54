/*
 * Keeps the camera on a sphere around a target position, turning it from mouse input, with the
 * wheel setting the radius. Each LateUpdate refreshes the speeds from the profile and caches the
 * target position while the target is valid. It then rebuilds rotation and position from the
 * accumulated angles x and y.
 */
using SeltaVel.Core;
using SeltaVel.Core.Enumerations;
using SeltaVel.Core.Help;
using SeltaVel.Core.Returns;
using SeltaVel.Core.Widgets;
using SeltaVel.PlayerProfiles;
using UnityEngine;

namespace SeltaVel.Effects.Cameras
{
    [AddComponentMenu("Camera-Control/Mouse Orbit")]
    public class MouseOrbit : MonoBehaviour
    {
        public IPositionAndRotationReturn OrbitTarget;

        public bool UseOrbitTargetRotation = false;

        public bool OperateRegardlessOfUiOptions;
        public float distance = 10.0f;

        public float xSpeed = 1000.0f;
        public float ySpeed = 480.0f;

        public int yMinLimit = -80;
        public int yMaxLimit = 80;

        /// <summary>
        /// Last valid target position. It stays at the origin until a valid target is seen and
        /// keeps its value when the target becomes invalid.
        /// </summary>
        Vector3 _targetPosCache;

        float x;
        float y;

        MViewAndControl _options;

        public void Start()
        {
            _options = ProfileManager.Instance.GetModule<MViewAndControl>();

            var angles = transform.eulerAngles;
            x = angles.y;
            // Starting from the current rotation keeps the first frame from jumping. An Euler x above
            // 180 is a negative pitch.
            y = angles.x > 180 ? angles.x - 360 : angles.x;

            if (GetComponent<Rigidbody>())
            {
                GetComponent<Rigidbody>().freezeRotation = true;
            }
        }

        void CheckScrollWheel()
        {
            //check mouse ScrollWheel
            var wheelClicks = Input.GetAxis("Mouse ScrollWheel");
            // Each wheel unit moves the camera 6 closer: a reading of 0.5 takes distance 10 to 7,
            // and the result is kept within 1 to 50. The wheel works even when mouse look is off.
            distance -= wheelClicks * 6;
            distance = Mathf.Clamp(distance, 1f, 50f);
        }

        public void LateUpdate()
        {
            var mouseSpeed = _options.GetMouseSpeed();
            xSpeed = 250 * mouseSpeed.x;
            ySpeed = 120 * mouseSpeed.y;

            if (OrbitTarget != null && OrbitTarget.Valid)
            {
                _targetPosCache = OrbitTarget.Position;
            }

            CheckScrollWheel();

            if (Core.Constants.Get.UserInput.MouseLookEnabled || OperateRegardlessOfUiOptions)
            {
                x += Input.GetAxis("Mouse X")*xSpeed*0.5f;
                y -= Input.GetAxis("Mouse Y")*ySpeed*0.5f*_options.GetMouseInvertSign();
            }

            // Only pitch is clamped, to yMinLimit..yMaxLimit; yaw x grows without bound.
            y = ClampAngle(y, yMinLimit, yMaxLimit);

            {
                var rotation = Quaternion.Euler(y, x, 0);

                if (UseOrbitTargetRotation && OrbitTarget != null && OrbitTarget.Valid)
                {
                    // The target's rotation goes first, so x and y become angles in the target's
                    // own frame.
                    rotation = OrbitTarget.Rotation * rotation;
                }

                transform.rotation = rotation;


                // Places the camera distance units back along its own forward axis from the
                // target, so it faces it. With no rotation, distance 10 and the target at the
                // origin, it lands at (0, 0, -10).
                var position = rotation * new Vector3(0.0f, 0.0f, -distance) + _targetPosCache;

                

                transform.position = position;
            }
        }

        public static float ClampAngle(float angle, float min, float max)
        {
            if (angle < -360)
                angle += 360;
            if (angle > 360)
                angle -= 360;
            return Mathf.Clamp(angle, min, max);
        }
    }
}
