/*
 * Wraps a mesh reference that may be null, so callers check HasMesh before using what GetMesh
 * returns.
 */
using UnityEngine;

namespace SeltaVel.Core.AssetReadWrite.Obj
{
    /// <summary>
    /// A mesh that may be missing.
    /// </summary>
    public interface ISafeMesh
    {
        bool HasMesh { get; }

        Mesh GetMesh();
    }

    public class SafeMesh : ISafeMesh
    {
        private readonly Mesh _mesh;

        public SafeMesh(Mesh mesh)
        {
            _mesh = mesh;
        }

        /// <summary>
        /// Unity's overloaded comparison also makes a destroyed mesh count as missing.
        /// </summary>
        public bool HasMesh => _mesh != null;

        public Mesh GetMesh()
        {
            return _mesh;
        }
    }
}
