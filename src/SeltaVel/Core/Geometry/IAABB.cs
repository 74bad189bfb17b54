using UnityEngine;

namespace SeltaVel.Core.Geometry
{
    /// <summary>
    /// An axis-aligned bounding box.
    /// </summary>
    public interface IAABB
    {
        Vector3 center { get; }

        float ShortestDistanceFromPoint(Vector3 point);
    }
}
