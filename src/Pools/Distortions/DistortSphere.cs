/*
 * Pooled sphere that grows from zero to a given scale while its material's _Opacity fades from
 * 0.394 to 0 over a given time, after which the sphere hides itself.
 */
using System.Collections;
using SeltaVel.Core.Logger;
using SeltaVel.Core.Pooling;
using UnityEngine;

namespace SeltaVel.Effects.Pools.Distortions
{
	public class DistortSphere : MonoBehaviour, IPooled
	{
		private Material mat;

		/// <summary>
		/// Counts activations, and each run keeps the number it started with.
		/// </summary>
		private int _activations;

		public IPool Pool { get; set; }

		public int IndexInPool { get; set; }

		public bool IsActive
		{
			get;
			private set;
		}

		public void Awake()
		{
			mat = gameObject.GetComponent<MeshRenderer>().material;
		}

		public IEnumerator ActivateHere(Vector3 position, Quaternion rotation, float timeToExpand, float scaleToExpandTo)
		{
			int activation = ++_activations;
			IsActive = true;
			mat.SetFloat("_Opacity", 0.394f);
			transform.position = position;
			transform.rotation = rotation;
			gameObject.SetActive(true);
			float startTime = Time.time;
			while (true)
			{
				// A reuse while expanding hands the sphere to the newer run.
				if (activation != _activations)
					yield break;
				float timeSinceStart = Time.time - startTime;
				// Mathf.Lerp clamps its parameter to 0..1. With timeToExpand 2, the sphere is at
				// half scale with opacity 0.197 after one second and stays at full scale on the
				// final frame.
				transform.localScale = new Vector3(1f, 1f, 1f) * scaleToExpandTo * Mathf.Lerp(0f, 1f, timeSinceStart / timeToExpand);
				mat.SetFloat("_Opacity", Mathf.Lerp(0.394f, 0f, timeSinceStart / timeToExpand));
				// The loop ends on the first frame past timeToExpand.
				if (timeSinceStart > timeToExpand)
				{
					break;
				}
				yield return null;
			}
			gameObject.SetActive(false);
			IsActive = false;
		}
	}
}
