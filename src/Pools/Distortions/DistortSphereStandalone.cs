/*
 * One-shot sphere without a pool: it grows while fading _BumpAmt from 50 to 0, then destroys its
 * material instance and its own game object.
 */
using System.Collections;
using UnityEngine;

namespace SeltaVel.Effects.Pools.Distortions
{
	public class DistortSphereStandalone : MonoBehaviour
	{
		private Material _instanceOfMaterial;

		public void Awake()
		{
			// Reading renderer.material gives this object its own material instance, which is why
			// the instance is destroyed at the end.
			_instanceOfMaterial = gameObject.GetComponent<MeshRenderer>().material;
		}

		public IEnumerator ActivateHere(Vector3 position, Quaternion rotation, float timeToExpand, float scaleToExpandTo)
		{
			_instanceOfMaterial.SetFloat("_BumpAmt", 50f);
			transform.position = position;
			transform.rotation = rotation;
			gameObject.SetActive(true);
			float startTime = Time.time;
			while (true)
			{
				float timeSinceStart = Time.time - startTime;
				// Halfway through timeToExpand the scale is half and _BumpAmt is 25.
				transform.localScale = new Vector3(1f, 1f, 1f) * scaleToExpandTo * Mathf.Lerp(0f, 1f, timeSinceStart / timeToExpand);
				_instanceOfMaterial.SetFloat("_BumpAmt", Mathf.Lerp(50f, 0f, timeSinceStart / timeToExpand));
				if (timeSinceStart > timeToExpand)
				{
					break;
				}
				yield return null;
			}
			Object.Destroy(_instanceOfMaterial);
			Object.Destroy(gameObject);
		}
	}
}
