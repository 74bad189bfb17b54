/*
 * Each time the object is enabled, its renderer is shown and then hidden again TimeDelay seconds
 * later through Invoke.
 */
using UnityEngine;

namespace SeltaVel.Effects.Creators.FancyFlashes.Internal
{
	public class ExplosionsDeactivateRendererByTime : MonoBehaviour
	{
		public float TimeDelay = 1f;

		private void Awake()
		{
			renderer = base.GetComponent<Renderer>();
		}

		private void DeactivateRenderer()
		{
			renderer.enabled = false;
		}

		private void OnEnable()
		{
			renderer.enabled = true;
			base.Invoke("DeactivateRenderer", TimeDelay);
		}

		private Renderer renderer;
	}
}
