using UnityEngine;

namespace SeltaVel.Core.Help
{
    /// <summary>
    /// Conversions from a pose local to a parent pose into the world.
    /// </summary>
    public static class Transforms
    {
        public static Vector3 LocalToGlobal(Vector3 local, Vector3 parentPosition, Quaternion parentRotation)
        {
            return parentPosition + parentRotation * local;
        }

        public static Quaternion LocalRotationToGlobalRotation(Quaternion localRotation, Quaternion parentRotation)
        {
            return parentRotation * localRotation;
        }
    }
}
