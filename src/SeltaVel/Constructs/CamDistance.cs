/*
 * Measures how far, and at what angle, the camera is from a bounding box, and picks a level of
 * detail from that distance scaled by the ratio of the live camera field of view to the profile's
 * field-of-view setting. Camera data comes from a delegate given to the constructor; it is read
 * again on every Update and on every read of CurrentLevelOfDetail. Update returns true only when
 * the level actually changes, so callers can react to transitions alone. The particle effects read
 * Distance to throttle their emission updates. GetMetric turns the last angle and distance into a
 * score that rises as the box gets nearer and more centred.
 */
using System;
using SeltaVel.Core.Geometry;
using SeltaVel.PlayerProfiles;
using SeltaVel.Core.Constants;
using UnityEngine;

namespace SeltaVel.Constructs
{
    public class CamDistance
    {
        /// <summary>
        /// Angle in degrees between the camera's forward direction and the direction to the box
        /// centre. Update floors it at 1, and it starts at 1.
        /// </summary>
        public float Angle {get; private set;}
        public float Distance {get; private set;}
        public LevelOfDetail CurrentLevelOfDetail
        {
            get
            {
                // While the camera data reports itself invalid, Low is returned whatever level is
                // stored. The stored level is kept and comes back once the camera is valid again.
                if (!_getCameraMethod().IsValid)
                {
                    return LevelOfDetail.Low;
                }
                return _currentLevelOfDetail;
            }
            set
            {
                _currentLevelOfDetail = value;
            }
        }
        private readonly MPerformance _performanceOptions;
        private readonly MViewAndControl _controlOptions;
        /// <summary>
        /// Starts at Standard and changes only through Update or the public setter.
        /// </summary>
        protected LevelOfDetail _currentLevelOfDetail = LevelOfDetail.Standard;
        private readonly Func<CameraData> _getCameraMethod;

        /// <summary>
        /// The profile modules are fetched once here, so ProfileManager.Instance must be ready
        /// before any instance is built.
        /// </summary>
        public CamDistance(Func<CameraData> getCameraMethod)
        {
            Angle = 1f;
            Distance = 1f;
            _performanceOptions = ProfileManager.Instance.GetModule<MPerformance>();
            _controlOptions = ProfileManager.Instance.GetModule<MViewAndControl>();
            _getCameraMethod = getCameraMethod;
        }

        /// <summary>
        /// Falls back to 60 degrees when not in game or when the camera's Main is null.
        /// </summary>
        public float GetCameraFov(CameraData camData)
        {
            if (Get.IsInGame)
            {
                if (camData.Main != null)
                {
                    return camData.Main.fieldOfView;
                }
            }
            return 60f;
        }

        public bool Update(IAABB boundingBox)
        {
            CameraData cameraData = _getCameraMethod();
            if (cameraData == null || !cameraData.IsValid)
            {
                return false;
            }
            Vector3 position = cameraData.Position;
            Vector3 cameraForward = cameraData.Rotation * Vector3.forward;
            Vector3 toBox = boundingBox.center - position;
            // Flooring both values at 1 keeps the product in GetMetric at 1 or more.
            Angle = Mathf.Max(1f, Vector3.Angle(cameraForward, toBox));
            Distance = Mathf.Max(1f, boundingBox.ShortestDistanceFromPoint(position));
            // A live field of view wider than the setting makes the box count as farther away. For
            // example, a live 90 against a setting of 60 gives 1.5, so a distance of 100 is
            // treated as 150.
            float fovRatio = GetCameraFov(cameraData) / _controlOptions.Fov;
            // With HighLodReenterDistance 200 and LowLodDistance 500, a scaled distance of 80
            // gives High and 150 gives Standard. 300 keeps whatever level was set before, and 600
            // gives Low. That gap keeps the level from flipping back and forth near a single
            // threshold.
            if (Distance * fovRatio < _performanceOptions.HighLodReenterDistance * 0.5f)
            {
                if (CurrentLevelOfDetail != LevelOfDetail.High)
                {
                    CurrentLevelOfDetail = LevelOfDetail.High;
                    return true;
                }
            }
            else if (Distance * fovRatio < _performanceOptions.HighLodReenterDistance)
            {
                if (CurrentLevelOfDetail != LevelOfDetail.Standard)
                {
                    CurrentLevelOfDetail = LevelOfDetail.Standard;
                    return true;
                }
            }
            else if (Distance * fovRatio > _performanceOptions.LowLodDistance && CurrentLevelOfDetail != LevelOfDetail.Low)
            {
                CurrentLevelOfDetail = LevelOfDetail.Low;
                return true;
            }
            return false;
        }

        /// <summary>
        /// After any Update, both factors are at least 1, so the result is at most 1000. For
        /// example, distance 10 and angle 5 give 1000 / 50 = 20.
        /// </summary>
        public float GetMetric()
        {
            return 1000f / Mathf.Max(0.001f, Distance * Angle);
        }
    }
    
}
