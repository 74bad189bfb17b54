using UnityEngine;

namespace SeltaVel.Core.Returns
{
    /// <summary>
    /// A position and rotation that may not be available (Valid false).
    /// </summary>
    public interface IPositionAndRotationReturn
    {
        bool Valid { get; }

        Vector3 Position { get; }

        Quaternion Rotation { get; }
    }
}
