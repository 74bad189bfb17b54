/*
 * Pool of two hundred placement indicators. DeactivateAll is registered on the PrePreLateUpdate
 * game event and hides every indicator whenever that event fires, so an indicator stays visible
 * only until then unless it is activated again. ActivateHere turns a colour choice into the green
 * or red outline material and a type into one of four meshes. It then activates the next indicator
 * in the cycle. ShrinkAll and FullSizeAll rescale every indicator at once.
 */
using SeltaVel.Core.Pooling;
using SeltaVel.Core.Timing;
using UnityEngine;

namespace SeltaVel.Effects.Pools.Placements
{
    public class PlacementPool : GenericPool<PlacementIndicator>
    {
        private Mesh _meshPlacement;

        private Mesh _meshIn;

        private Mesh _meshOut;

        private Mesh _meshBoth;
        
        private Material _green;

        private Material _red;

        public override void Reset()
        {
        }

        public override void Awake()
        {
            base.Awake();
            _meshPlacement = R_Pools.MeshPlacement.Get().GetMesh();
            _meshIn = R_Pools.MeshIn.Get().GetMesh();
            _meshOut = R_Pools.MeshOut.Get().GetMesh();
            _meshBoth = R_Pools.MeshBoth.Get().GetMesh();
            _green = R_Effects.GreenOutline.Get();
            _red = R_Effects.RedOutline.Get();
            Spawn(200, R_Pools.Placement.Get());
        
            
            // Registered here and removed in OnDestroy, so the event stops calling DeactivateAll
            // once the pool is destroyed.
            GameEvents.PrePreLateUpdate.RegWithEvent(DeactivateAll);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            GameEvents.PrePreLateUpdate.UnregWithEvent(DeactivateAll);
        }

        public void ActivateHere(Vector3 parentPosition, Quaternion parentRotation, PlacementIndicatorType type, PlacementIndicatorColor yesNo)
        {
            // Overload with no local offset, so the indicator sits exactly at the parent position
            // and rotation.
            ActivateHere(parentPosition, parentRotation, Vector3.zero, Quaternion.identity, type, yesNo);
        }
        public void ActivateHere(Vector3 parentPosition, Quaternion parentRotation, Vector3 localPosition, Quaternion localRotation, PlacementIndicatorType type, PlacementIndicatorColor yesNo)
        {
            Material material;

            switch (yesNo)
            {
                case PlacementIndicatorColor.Green:
                    material = _green;
                    break;
                case PlacementIndicatorColor.Red:
                    material = _red;
                    break;
                // Any colour value other than Red falls back to the green material.
                default:
                    material = _green;
                    break;
            }

            // CycleIndex is called only inside a matching case, so a type with no case activates
            // nothing and uses no pool slot.
            switch (type)
            {
                case PlacementIndicatorType.placement:
                    PoolArray[Indexor.CycleIndex()].ActivateHere(parentPosition, parentRotation, localPosition, localRotation, _meshPlacement, material);
                    break;
                case PlacementIndicatorType.receive:
                    PoolArray[Indexor.CycleIndex()].ActivateHere(parentPosition, parentRotation, localPosition, localRotation, _meshIn, material);
                    break;
                case PlacementIndicatorType.give:
                    PoolArray[Indexor.CycleIndex()].ActivateHere(parentPosition, parentRotation, localPosition, localRotation, _meshOut, material);
                    break;
                case PlacementIndicatorType.both:
                    PoolArray[Indexor.CycleIndex()].ActivateHere(parentPosition, parentRotation, localPosition, localRotation, _meshBoth, material);
                    break;
            }
        }

        private void DeactivateAll()
        {
            for (int i = 0; i < PoolSize; i++)
            {
                // Deactivate runs on every pooled indicator, active or not, moving each one to the
                // pool location.
                PoolArray[i].Deactivate();
            }
        }
        
        public void ShrinkAll()
        {
            for (int i = 0; i < PoolSize; i++)
            {
                // Every indicator gets a uniform scale of 0.4; it stays until FullSizeAll sets it
                // again.
                PoolArray[i].MyTransform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            }
        }
        
        public void FullSizeAll(float modifier)
        {
            // A modifier of exactly 1 sets Vector3.one, and any other value scales it, so 2 gives
            // (2,2,2). Neither activation nor deactivation resets scale, so it persists across
            // reuse.
            if (modifier == 1)
            {
                for (int i = 0; i < PoolSize; i++)
                {
                    PoolArray[i].MyTransform.localScale = Vector3.one; 
                }
            }
            else
            {
                for (int i = 0; i < PoolSize; i++)
                {
                    PoolArray[i].MyTransform.localScale = Vector3.one * modifier;
                }
            }
        }
    }
}
