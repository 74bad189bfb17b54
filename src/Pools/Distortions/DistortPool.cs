/*
 * Plays expanding distortion spheres from a pool of 10 and does nothing unless ProcessorLoading
 * reports full mode.
 */
using SeltaVel.Core.Help;
using SeltaVel.Core.Logger;
using SeltaVel.Core.Pooling;
using SeltaVel.Core.Unity;
using SeltaVel.Effects.Regulation;
using UnityEngine;

namespace SeltaVel.Effects.Pools.Distortions
{
	public class DistortPool : GenericPool<DistortSphere>
	{
		public override void Awake()
		{
			base.Awake();
			Spawn(10, R_Pools.Distortion.Get(), false);
		}

		public override void Reset()
		{
		}

		public void ActivateHere(Vector3 position, Quaternion rotation, float timeToExpand, float scaleToExpandTo)
		{
			if (!ProcessorLoading.Instance.FullMode)
			{
				return;
			}
			// The coroutine runs on the pool's MonoBehaviour, so it belongs to the pool object and
			// not to the sphere it animates.
			StartCoroutine(PoolArray[Indexor.CycleIndex()].ActivateHere(position, rotation, timeToExpand, scaleToExpandTo));
		}
	}
}
