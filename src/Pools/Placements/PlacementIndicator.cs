/*
 * Pooled mesh marker that follows a frame given as a parent position and rotation plus a local
 * offset. ActivateHere shows the object, sets its mesh and shared material, stores the four pose
 * values and applies them at once. LateUpdate reapplies the same stored pose every frame.
 * Deactivate parks the marker at the pool location and hides it.
 */
using SeltaVel.Core.CSharp;
using SeltaVel.Core.Help;
using SeltaVel.Core.Pooling;
using UnityEngine;

namespace SeltaVel.Effects.Pools.Placements
{
    public class PlacementIndicator : MonoBehaviour, IPooled
    {
        public Transform MyTransform;

        private MeshFilter _meshFilter;

        private MeshRenderer _meshRenderer;
        private Vector3 _parentPosition;
        private Quaternion _parentRotation;
        private Quaternion _localRotation;
        private Vector3 _localPosition;

        public IPool Pool { get; set; }

        public int IndexInPool { get; set; }

        public bool IsActive { get; private set; }

        public void Awake()
        {
            _meshFilter = gameObject.EnsureComponent<MeshFilter>();
            _meshRenderer = gameObject.EnsureComponent<MeshRenderer>();
            MyTransform = transform;
            gameObject.SetActive(false);
        }

        public void ActivateHere(Vector3 parentPosition, Quaternion parentRotation, Vector3 localPosition, Quaternion localRotation, Mesh mesh, Material material)
        {
            IsActive = true;
            gameObject.SetActive(true);
            _meshFilter.mesh = mesh;
            // sharedMaterial assigns the material without creating an instance, so every indicator
            // given it uses the same material.
            _meshRenderer.sharedMaterial = material;

            _localRotation = localRotation;
            _localPosition = localPosition;
            _parentPosition = parentPosition;
            _parentRotation = parentRotation;
            
            // Calling LateUpdate here places the object right away, instead of leaving it at its
            // old pose until the next late update.
            LateUpdate();
        }
        
        public void LateUpdate()
        {
            MyTransform.rotation = Transforms.LocalRotationToGlobalRotation(_localRotation, _parentRotation);
            MyTransform.position = Transforms.LocalToGlobal(_localPosition, _parentPosition, _parentRotation);
        }

        public void Deactivate()
        {
            MyTransform.position = Pool.PoolLocation;
            gameObject.SetActive(false);
            IsActive = false;
        }
    }
}
